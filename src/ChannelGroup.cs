using System;
using System.Collections;
using System.Collections.Specialized;

namespace RENBEMEX.OMS.Common
{

 /// <summary>
 /// The wrapper around channel objects
 /// A Channel group will manage the receives and sends messages from different
 /// channels. 
 /// 
 /// The ChannelGroup Encapsulates STP Channels
 /// </summary>
 public class ChannelGroup : IDisposable
 {
  /// <summary>
  /// A dictionary to assert duplicate addition
  /// and to manage hash lookups
  /// </summary>
  private ListDictionary m_ListDictionary;
  private IChannelCallBack m_ReceiveSubscriber;
  private bool m_IsDisposed;

  public ChannelGroup(IChannelCallBack receiveSubscriber)
  {
   m_ReceiveSubscriber = receiveSubscriber;
   m_ListDictionary = new ListDictionary();
  }

  public bool IsDisposed
  {
   get { return m_IsDisposed; }
   set { m_IsDisposed = value; }
  }

  public void Dispose()
  {
   IsDisposed = true;
   Free();
  }
  /// <summary>
  /// Add Channels to the ChannelGroup
  /// </summary>
  /// <param name="channelKey">A Non-Null unique ChannelKey (the queue name)</param>
  /// <returns>The channel if successfully created, null otherwise</returns>

  public IChannel AddChannel(object channelKey)
  {
   // if channelKey is null or not a string return null
   if ( channelKey == null || !(channelKey is string))
    return null;
   string queueName = (string) channelKey;

   try
   {
    IChannel channel = new MSMQChannel(new MSMQChannelKey(queueName), true);
    channel.ReceiveSubscriber = m_ReceiveSubscriber;

    // If the key is already present, the existing channel stays registered, yet the newly built
    // channel is the one returned.
    lock (m_ListDictionary)
    {
     if(!m_ListDictionary.Contains(channel.Key))
     {
      m_ListDictionary.Add(channel.Key, channel);
     } 
    }
    return channel;
   }
   catch (OMSException exp)
   {
    Console.WriteLine(OMSException.Format(exp));
    return null;
   }
  }

  public void FreeChannel(object channelKey)
  {
   IChannel channel = null;
   
   lock (m_ListDictionary)
   {
    if (m_ListDictionary.Contains(channelKey))
    {
     channel = (IChannel) m_ListDictionary[channelKey];
     m_ListDictionary.Remove(channelKey);
    }
   }
   // The channel is freed outside the lock so that slow cleanup does not block other lookups.
   if (channel != null)
    channel.Free();
  }
  public IChannel FindChannel(object channelKey)
  {
   IChannel channel;
   
   lock (m_ListDictionary)
   {
    if (m_ListDictionary.Contains(channelKey))
     channel = (IChannel) m_ListDictionary[channelKey];
    else
     channel = null;
   }
   return channel;
  }

  /// <summary>
  /// Sends a message to the intended application
  /// <param name="channelKey">The Channel Key</param>
  /// <param name="obj">Object to be Sent</param>
  /// <param name="ePRIORITY">Priority of the message</param>
  /// </summary>
  public IOperationResult Send(object channelKey, object obj, PRIORITY ePRIORITY)
  {
   // An unknown key returns a failed result and does not throw.
   IOperationResult operResult = new OperationResult(false);

   IChannel channel = FindChannel(channelKey);
   if (channel != null)
    operResult = channel.Send(obj, ePRIORITY);

   return operResult;
  }

  public IOperationResult Send(object channelKey, object obj)
  {
   return Send(channelKey, obj, PRIORITY.NORMAL);
  }

  public void StartListening(object channelKey)
  {
   IChannel channel = FindChannel(channelKey);
   if (channel != null)
    channel.StartListening();
  }
  public void StartListening()
  {
   lock (m_ListDictionary)
   {
    foreach (DictionaryEntry de in m_ListDictionary) 
    {
     IChannel channel = (IChannel) de.Value;
     if (channel != null)
      channel.StartListening();
    }
   }
  }

  /// <summary>
  /// Frees every channel but leaves them registered, so FindChannel still returns the freed
  /// channels.
  /// </summary>
  public void Free()
  {
   lock (m_ListDictionary)
   {
    foreach (DictionaryEntry de in m_ListDictionary) 
    {
     IChannel channel = (IChannel) de.Value;
     if (channel != null)
      channel.Free();
    }
   }
  }
 }
}

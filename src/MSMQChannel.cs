using System;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using System.Messaging;
using System.Net;
using System.Collections;



namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// MSMQ Message Queue Implementation for Framework IChannel 
	/// </summary>
	public class MSMQChannel : IChannel, IChannelListener, IChannelSender, IDisposable
	{
		private Thread m_Thread;
		private MessageQueue m_MessageQueue;
		private IMessageFormatter m_IMessageFormatter=new BinaryMessageFormatter();
        private bool IsLocal;
		private string m_QueuePath;
		private bool m_IsDisposed;
		private CHANNEL_MODE m_ChannelMode = CHANNEL_MODE.XPRESS;

		private MSMQChannelKey m_MSMQChannelKey;
		private object m_LockObject=new object();
		private IChannelCallBack m_ReceiveSubscriber;
		/// <summary>
		/// The Send overloads that return IOperationResult set and return this field, or replace it
		/// with the object IsWriteable builds. Callers should copy the values they need before the
		/// next Send.
		/// </summary>
		private IOperationResult Result = new OperationResult(true);

		/// <summary>
		/// This call assumes that MSMQ is local and creates one if needed...
		/// </summary>
		/// <param name="key"></param>
		/// <param name="flagCreate"></param>
		public MSMQChannel(MSMQChannelKey key,bool flagCreate)
		{
            // Locality is decided from the path alone. A host name that does not resolve makes Dns
            // throw out of the constructor.
            IsLocal = IsLocalMSMQ(key.Path);
			MSMQMain(key);
		}
       
		/// <summary>
		/// This call does not create new MSMQ... in this case it is expected that you call channel.Execute() separately
		/// </summary>
		/// <param name="key"></param>
		public MSMQChannel(MSMQChannelKey key)
		{
		    try
		    {
                // Like the other constructor, this one calls MSMQMain, which creates the queue
                // when the path resolves to this machine.
                IsLocal = IsLocalMSMQ(key.Path);
                MSMQMain(key);
                // EnableConnectionCache is static, so this turns off the connection cache for
                // every MessageQueue in the process, not only for this channel.
                MessageQueue.EnableConnectionCache = false;
                m_MessageQueue.Formatter = m_IMessageFormatter;
		    }
		    catch (Exception exp)
		    {
                throw exp;   
		    }
		}

		private void MSMQMain(MSMQChannelKey key)
		{
			try
			{
                if(IsLocal)
                {
                        // A local queue is addressed by its short path, so Key and ToString show
                        // that path instead of the format name passed in.
                        key = GetMSMQChannelKey(key.Path);     
                }
                m_MSMQChannelKey = key;

			    m_QueuePath=key.Path;

				if (m_MessageQueue==null)
				{
					m_MessageQueue=new MessageQueue();
					m_MessageQueue.Formatter = m_IMessageFormatter;
				}

                // Create reads m_QueuePath, so it must follow the assignment above. It returns
                // false, without error, when the queue exists or the existence check throws.
                if(IsLocal==true)
                {
                    Create();    
                }                

				m_MessageQueue.Path=m_QueuePath;
			}
			catch (ArgumentException e)
			{
				if (m_MessageQueue!=null)
					m_MessageQueue.Close();
				m_MessageQueue=null;
				throw new OMSException("Argument Failure :"+e.Message);
			}
			catch (MessageQueueException e)
			{
				m_MessageQueue.Close();
				m_MessageQueue=null;				 
				throw new OMSException("MSMQ Failure :"+e.Message);
			}
		}

        /// <summary>
        /// The path counts as local when it has other than exactly one '=', when no ':' follows the
        /// '=', or when the host resolves to an address of this machine. Only the host's first
        /// address is compared.
        /// </summary>
        private bool IsLocalMSMQ(string msmqName)
        {
            string[] strArr = msmqName.Split('=');
            if(strArr.Length == 2)
            {
                msmqName = strArr[1];

                int indexOfIpStart = msmqName.IndexOf(":");

                if(indexOfIpStart == -1)
                {
                    return true;
                }

                // The host lies between the first ':' and the first '\' after '='. For example,
                // TCP:srv\private$\q gives start 3 and end 7, so ":srv" is taken and "srv"
                // returned. With no '\' the length is negative and Substring throws.
                int indexOfIpEnd = msmqName.IndexOf("\\");

                string Ip = GetIPAddress(msmqName, indexOfIpStart, indexOfIpEnd - indexOfIpStart);

                System.Net.IPAddress serverIpAddress = System.Net.Dns.GetHostEntry(Ip).AddressList[0];
                System.Net.IPHostEntry localhost = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());

                foreach (System.Net.IPAddress localIpAddress in localhost.AddressList)
                {
                    if (localIpAddress.Equals(serverIpAddress))
                        return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        public string GetIPAddress(string channelPath, int startIndex, int length)
        {
            string Ip = channelPath.Substring(startIndex, length);
            return Ip.Substring(Ip.IndexOf(":") + 1);
        }

        private string GetChannelPath(string path)
        {
            // Keeps everything from the first '\' on. FormatName:DIRECT=OS:srv\private$\q gives
            // .\private$\q, and .\private$\q comes back unchanged. With no '\', Substring throws.
            return "." + path.Substring(path.IndexOf("\\"));
        }

        private MSMQChannelKey GetMSMQChannelKey(string path)
        {
            //Assuming that the MSMQ is local
           return new MSMQChannelKey(GetChannelPath(path));
        }

		//-----------------------------------------------------------------------
		
		/// <summary>
		/// Ensures no more calls to the Channel Dispose
		/// </summary>
		public bool IsDisposed
		{
			get {return m_IsDisposed;}
			set {m_IsDisposed = value;}
		}


		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// The flag is set first, then Free runs. Free called on its own leaves IsDisposed
			// unchanged.
			IsDisposed=true;	
			Free();
		}

		/// <summary>
		/// Key
		/// </summary>
		public TheKey Key
		{
			// Null after Free, so ToString and starting the listener thread throw
			// NullReferenceException once the channel is freed.
			get {return m_MSMQChannelKey;}
		}

	
		/// <summary>
		/// Indicate if channel readable
		/// </summary>
		public IOperationResult IsReadable
		{
			get 
			{
				// A channel with no queue still reports Success=true here. Send, Peek and Read
				// test m_MessageQueue themselves.
				IOperationResult iResult=new OperationResult(true);
				
				if (m_MessageQueue!=null)
				{
					try
					{
						iResult.Success=m_MessageQueue.CanRead;
						return iResult;
					}
					catch (MessageQueueException e)
					{
						iResult.Success=false;
                        iResult.ErrorCode = e.ErrorCode;
						iResult.ErrorMsg =e.Message;
						return iResult;
					}
				}
				else
				{
					return iResult;
				}
			}
		}


		/// <summary>
		/// Indiciate if the channel is writeable
		/// </summary>
		public IOperationResult IsWriteable
		{
			get 
			{
				// Same null-queue rule as IsReadable.
				IOperationResult iResult=new OperationResult(true);
				
				if (m_MessageQueue!=null)
				{
					try
					{
						iResult.Success=m_MessageQueue.CanWrite;
						return iResult;
					}
					catch (MessageQueueException e)
					{
						iResult.Success=false;
                        iResult.ErrorCode = e.ErrorCode;
						iResult.ErrorMsg =e.Message;
						return iResult;
					}
				}
				else
				{
					return iResult;
				}
			}
		}
		
		/// <summary>
		/// Return the configured channel mode 
		/// </summary>
		public CHANNEL_MODE ChannelMode
		{
			get {return m_ChannelMode;}
			set {m_ChannelMode = value;}
		}


		//-----------------------------------------------------------------------
		// Thread Management
		//-----------------------------------------------------------------------

		private void InitializeThread()
		{
			// Shares its lock with StopListening, so at most one listener thread exists per
			// channel.
			lock (m_LockObject)
			{
				if (m_Thread==null)
				{
					ThreadStart procStart=new ThreadStart(ProcessThread);
					m_Thread = ThreadFactory.Instance.GetNewThread(procStart,Key.ToString()+"-ChannelThread");

					// ThreadFactory may return null. Listening then does not start, yet
					// StartListening still returns the readable result.
					if(m_Thread!=null)
					{
						m_Thread.Priority=ThreadPriority.Normal;
						m_Thread.IsBackground=true;
					}
				}
			}
		}

		private void StartThread()
		{
			InitializeThread();
			// A running thread is not started again, since that would throw ThreadStateException.
			if (m_Thread!=null && m_Thread.IsAlive==false)
			{
				m_Thread.Start();
			}
		}

		/// <summary>
		/// Free this MSMQ controller by releasing associated thread resource
		/// </summary>
		public void Free()
		{
			// The listener is released before the queue is closed. Read returns a failed result
			// once m_MessageQueue is null.
			StopListening();

			m_ReceiveSubscriber=null;
			if (m_MessageQueue!=null)
			{
				m_MessageQueue.Close();           
				m_MessageQueue=null;
				m_MSMQChannelKey = null;
			}
		}

		// Execute MSMQ Actions
		private bool Create()
		{
			if (m_QueuePath==null)
			{
				return false;
			}

            // MessageQueue.Exists throws for format names. Any such failure is logged and Create
            // returns false.
            try
            {
                if (MessageQueue.Exists(m_QueuePath) == true)
                {
                    return false;
                }
            }
            catch (System.Exception exp)
            {
                Console.WriteLine("Remote check for MSMQ Exists Fail." + exp.Message);
                return false;
            }

		    		
			try
			{
				MessageQueue queue=MessageQueue.Create(m_QueuePath);
				// Every user may send, peek and receive; anonymous network callers may only send.
				// Deleting the queue and changing its permissions stay with its owner.
				queue.SetPermissions("EveryOne",MessageQueueAccessRights.GenericRead | MessageQueueAccessRights.GenericWrite,AccessControlEntryType.Allow);
				queue.SetPermissions("ANONYMOUS LOGON",MessageQueueAccessRights.WriteMessage,AccessControlEntryType.Allow);
				
				queue.Purge();			
				queue.Close();
				return true;
			}
			catch (MessageQueueException e)
			{
				Console.WriteLine(e.Message);
				throw e;
			}
          
		}

		private bool Delete()
		{
			// Unlike in Create, exceptions from Exists are not caught here and reach the caller.
			if (MessageQueue.Exists(m_QueuePath)==false)
			{
				return false;
			}

			try
			{
				MessageQueue.Delete(m_QueuePath);
				return true;
			}
			catch (MessageQueueException e)
			{
				Console.WriteLine(e.Message);
				throw e;
			}
		}
		
		/// <summary>
		/// DenySharedReceive stays set after Purge returns. Failures are rethrown, wrapped with the
		/// queue name.
		/// </summary>
		private bool Purge()
		{
			try
			{
				if (m_MessageQueue==null)
				{
					return false;
				}

				// Prevent other process from reading the queue
				m_MessageQueue.DenySharedReceive=true;
				m_MessageQueue.Purge();

				return true;
			}
				
			catch (MessageQueueException e)
			{
				System.Exception exp=new System.Exception("QueueName : "+Key.ToString(),e);
				throw exp;
			}
		}

      public int Count
      {
         get
         {
            // Counts by fetching a copy of every message, so the cost grows with queue depth.
            // Needs an open queue.
            return m_MessageQueue.GetAllMessages().Length;
         }
      }

		//-----------------------------------------------------------------------

		/// <summary>
		/// Execute action for MSMQ 
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public bool Execute(MSMQ_ACTION action)
		{
			// Actions not listed leave rc false.
			bool rc=false;
			switch (action)
			{
				case MSMQ_ACTION.CREATE :
					rc = Create();
					break;

				case MSMQ_ACTION.DELETE :
					rc = Delete();
					break;

				case MSMQ_ACTION.PURGE :
					rc = Purge();
					break;
			}
			return rc;
		}
		
		//-----------------------------------------------------------------------
		// Send Message
		//-----------------------------------------------------------------------

		/// <summary>
		/// Write message to the channel... there is no ack
		/// </summary>
		/// <param name="rawdata">Byte Array that you want to send</param>
		/// <returns></returns>
		public IOperationResult Send(object rawdata) 
		{
			// write back to the channel...
			return Send(rawdata,PRIORITY.NORMAL);
		}

        /// <summary>
        /// Unlike Send, this skips the null-queue and IsWriteable checks and ignores ChannelMode.
        /// Messages keep Message's default non-recoverable setting, and NORMAL keeps the default
        /// priority. The outcome goes into oResult.
        /// </summary>
        public void XpressSend(byte[] rawdata, PRIORITY ePRIORITY, IOperationResult oResult) 
        { 
            try
            {
                Message msg = new Message();
			
                switch (ePRIORITY)
                {
                    case PRIORITY.LOW:
                        msg.Priority = MessagePriority.Low;
                        break;
				
                    case PRIORITY.NORMAL:
                        break;
				
                    case PRIORITY.HIGH:
                        msg.Priority = MessagePriority.High;
                        break;
			
                }

                msg.AttachSenderId = false;

                // MemoryStream wraps rawdata without copying. The stream must stay open until Send
                // has read it, so it is disposed only after the call.
                using(MemoryStream ostream = new MemoryStream(rawdata))
                {
                    msg.BodyStream = ostream;
                    m_MessageQueue.Send(msg);
                    oResult.Success = true;
                }
            }
            catch (MessageQueueException exp)
            {
                oResult.Success = false;
                oResult.ErrorCode = exp.ErrorCode;
                string errorMessage = exp.Message + " : " + m_MessageQueue.Path;
                oResult.ErrorMsg = errorMessage;
                oResult.Message = errorMessage;
            }
        }

		/// <summary>
		/// Write message to the channel... there is no ack but can be called with different priority places
		/// </summary>
		/// <param name="rawdata">Byte Array that you want to send</param>
		/// <param name="ePRIORITY">Messaging Priority that you wish to send with</param>
		/// <returns></returns>
		public IOperationResult Send(object rawdata,PRIORITY ePRIORITY) 
		{
			if (m_MessageQueue==null)
			{
				Result.Success = false;
                return Result;
			}

			// Only byte[] payloads are sent. Null or any other type fails with Success=false and
			// no error text.
			if (rawdata == null || (rawdata is byte[])==false)
			{
				Result.Success = false;
                return Result;
			}

			try
			{
				// Really write to the message queue...
				Result = IsWriteable;
				// Result is now the object IsWriteable built, so a queue that cannot be written
				// returns with that object's error code and message.
				if (Result.Success)
				{

					Message msg = new Message();

					// RECOVERABLE messages are stored on disk and survive a restart of the queue
					// service. XPRESS messages are kept in memory only.
					switch (m_ChannelMode)
					{
						case CHANNEL_MODE.XPRESS :
							msg.Recoverable=false;
							break;
				
						case CHANNEL_MODE.RECOVERABLE :
							msg.Recoverable=true;
							break;
					}


					switch (ePRIORITY)
					{
						case PRIORITY.LOW :
							msg.Priority=MessagePriority.Low;
							break;
				
						case PRIORITY.NORMAL :
							msg.Priority=MessagePriority.Normal;
							break;
				
						case PRIORITY.HIGH :
							msg.Priority=MessagePriority.High;
							break;
			
					}
					byte[] rawbytebuffer = (byte[]) rawdata;

                    msg.AttachSenderId = false;
				
					using (MemoryStream ostream = new MemoryStream(rawbytebuffer))
					{
						msg.BodyStream=ostream;
						m_MessageQueue.Send(msg);
                        Result.Success=true;
					}
				}

				return Result;
			}

			
			catch (MessageQueueException e)
			{
                Result.Success = false;
                Result.ErrorCode = e.ErrorCode;
                Result.ErrorMsg = e.Message;
                return Result;
			}

		}
      //-----------------------------------------------------------------------
      // Send Message supplying label and AppSpecific data.
      //-----------------------------------------------------------------------
      ///
      /// <summary>
      /// Write message to the channel supplying label and AppSpecific data.
      /// This way the recipent on the queue get the extra information.
      /// </summary>
      /// <param name="rawdata">Byte Array that you want to send</param>
      /// <param name="ePRIORITY">Messaging Priority that you wish to send with</param>
      /// <param name="label"></param>
		/// <param name="AppSpecific"></param>
      /// <returns></returns>
      /// 
      public IOperationResult Send(object rawdata,PRIORITY ePRIORITY, string label, int AppSpecific)
      {
         if (m_MessageQueue==null)
         {
				Result.Success = false;
				return Result;
         }

			if (rawdata == null || (rawdata is byte[])==false)
			{
				Result.Success = false;
				return Result;
			}

			try
			{
                Result = IsWriteable;
                if (Result.Success)
                 {

					Message msg = new Message();
                    // A null label leaves the Message default. AppSpecific is always set; it is 0
                    // when called through the three-argument overload.
                    if (label != null)
						  msg.Label = label;

					switch (m_ChannelMode)
					{
						case CHANNEL_MODE.XPRESS :
							msg.Recoverable=false;
							break;
				
						case CHANNEL_MODE.RECOVERABLE :
							msg.Recoverable=true;
							break;
					}

					switch (ePRIORITY)
					{
						case PRIORITY.LOW :
							msg.Priority=MessagePriority.Low;
							break;
				
						case PRIORITY.NORMAL :
							msg.Priority=MessagePriority.Normal;
							break;
				
						case PRIORITY.HIGH :
							msg.Priority=MessagePriority.High;
							break;
					}

					byte[] rawbytebuffer = (byte[]) rawdata;

                    msg.AttachSenderId = false;
					msg.AppSpecific = AppSpecific;    
										
					using (MemoryStream ostream = new MemoryStream(rawbytebuffer))
					{
						msg.BodyStream=ostream;
						m_MessageQueue.Send(msg);
                        Result.Success=true;
					}
				}

			}
			catch (MessageQueueException e)
			{
                Result.Success = false;
                Result.ErrorCode = e.ErrorCode;
                Result.ErrorMsg = e.Message;
			}
			return Result;
		}
      public IOperationResult Send(object rawdata, PRIORITY ePRIORITY, string label) 
      {
         return Send(rawdata, ePRIORITY, label,0);
      }
		/// <summary>
		/// Writes into the caller's result rather than the shared field. It skips IsWriteable, so a
		/// queue that cannot be written shows up as a MessageQueueException.
		/// </summary>
		public void Send(object rawdata,PRIORITY ePRIORITY,IOperationResult Result) 
		{
			if (m_MessageQueue==null)
			{
				Result.Success = false;
				return;
			}

			if (rawdata == null || (rawdata is byte[])==false)
			{
				Result.Success = false;
				return ;
			}

			try
			{
					Message msg = new Message();

					switch (m_ChannelMode)
					{
						case CHANNEL_MODE.XPRESS :
							msg.Recoverable=false;
							break;
				
						case CHANNEL_MODE.RECOVERABLE :
							msg.Recoverable=true;
							break;
					}


					switch (ePRIORITY)
					{
						case PRIORITY.LOW :
							msg.Priority=MessagePriority.Low;
							break;
				
						case PRIORITY.NORMAL :
							msg.Priority=MessagePriority.Normal;
							break;
				
						case PRIORITY.HIGH :
							msg.Priority=MessagePriority.High;
							break;
						}
					
					byte[] rawbytebuffer = (byte[]) rawdata;
                    msg.AttachSenderId = false;
				
					using (MemoryStream ostream = new MemoryStream(rawbytebuffer))
					{
						msg.BodyStream=ostream;
						m_MessageQueue.Send(msg);
						Result.Success=true;
					}
            }

			catch (MessageQueueException e)
			{
                Result.Success = false;
                Result.ErrorCode = e.ErrorCode;
                Result.ErrorMsg = e.Message;
			}

		}



		//-----------------------------------------------------------------------
		// System.Messaging.Message conversion
		//-----------------------------------------------------------------------

		private byte[] Message2ByteArray(Message msg)
		{
			// Returns null for a missing or empty body, so Peek of such a message gives Obj=null
			// with Success=true.
			if (msg!=null && msg.BodyStream!=null && msg.BodyStream.Length>0 )
			{
				long length = msg.BodyStream.Length;
				byte[] data=new byte[length];
				msg.BodyStream.Read(data, 0,data.Length);
				return data;

			}
			return null;
		}


		//---------------------------------------------------------------------------
		// Interface IChannel
		//---------------------------------------------------------------------------
		
		/// <summary>
		/// Preview the message kept in the queue.. will always give the message in recoverable form
		/// </summary>
		/// <returns></returns>
		public IOperationResult Peek() 
		{
			IOperationResult iResult=new OperationResult(false);
			byte[] data=null;

			Message msg;
			if (m_MessageQueue==null)
			{
				return iResult;
			}

			try
			{
				
				iResult = IsReadable;
				if (iResult.Success==true)
				{
					// Peek without a timeout blocks until a message arrives, and leaves it on the
					// queue.
					msg = m_MessageQueue.Peek();

					data = Message2ByteArray(msg);
					iResult.Obj=data;
					iResult.Success=true;
				}
				return iResult;
			}
			catch (MessageQueueException e)
			{
                iResult.ErrorCode = e.ErrorCode;
                iResult.ErrorMsg = e.Message;
				return iResult;
			}
		}

		/// <summary>
		/// Read message from the queue in FIFO order (generally from blocking call...)
		/// </summary>
		/// <returns></returns>
		public IOperationResult Read()
		{
			IOperationResult iResult=new OperationResult(false);
		
			if (m_MessageQueue==null)
			{
				return iResult;
			}
			try
			{
				// Receive without a timeout blocks until a message arrives and removes it. The
				// message is gone even if no subscriber takes it.
				Message msg = m_MessageQueue.Receive();
				iResult.Success=true;
				// contains the raw data...
                int size = (int)msg.BodyStream.Length;
				// An empty body yields a zero-length array, not null, so ProcessThread still hands
				// it to the subscriber.
				byte[] data=new byte[size];
				msg.BodyStream.Read(data, 0,data.Length);
				iResult.Obj = data;
				return iResult;
			}
			catch (MessageQueueException e)
			{
                iResult.ErrorCode = e.ErrorCode;
                iResult.ErrorMsg = e.Message;
				return iResult;
			}
		}
		

		public IChannelCallBack ReceiveSubscriber
		{
			set {m_ReceiveSubscriber=value;}
		}

		private int m_ReadSleepTime = 10;
		private int m_NoDataSleepTime = 20;

		/// <summary>
		/// The control will try to read from the channel and will sleep for a configured time
		/// This value needs to be greater than zero
		/// </summary>
		public int ReadSleepTime
		{
			set 
			{
				if (value >0)
				{
					m_ReadSleepTime = value;
				}
			}
		}

		/// <summary>
		/// The control will sleep for this much time, when there is no message in the MSMQ
		/// </summary>
		public int NoDataSleepTime
		{
			set 
			{
				m_NoDataSleepTime = value;
			}
		}

		//-----------------------------------------------------------------------


		private void CallInterface(IOperationResult iResult)
		{
			// With no subscriber set, received messages are dropped.
			if (m_ReceiveSubscriber!=null)
			{
				m_ReceiveSubscriber.Process(this,iResult);
			}
		}

		/// <summary>
		/// Start listening for the messages in the queue...
		/// </summary>
		/// <returns></returns>
		public IOperationResult StartListening() 
		{
			IOperationResult iResult=new OperationResult(false);
			if (m_MessageQueue==null)
			{
				return iResult;
			}

				// Prevent others from reading the queue once I have 
				// started reading from it.... ensure client server nature
				m_MessageQueue.DenySharedReceive=true;

			// Let us wait for the underlying MessageQueue to become readable
			iResult = IsReadable;
			// The listener starts only when the queue is readable; exclusive receive above is set
			// either way.
			if (iResult.Success==true)
			{
     				StartThread();
			}
			return iResult;

		}

		/// <summary>
		/// Stop Listening for messages in the queue
		/// </summary>
		public void StopListening() 
		{
			lock (m_LockObject)
			{
				// When ThreadFactory is already disposed, the thread is not handed back. The
				// reference is cleared in both cases, so a later StartListening creates a new
				// thread.
				if (m_Thread!=null && !ThreadFactory.Instance.IsDisposed)
				{
					ThreadFactory.Instance.FreeThread(m_Thread);
				}
				m_Thread=null;
			}
		}


		private void ProcessThread()
		{
			Console.WriteLine("MSMQ Channel Listening @"+Key.ToString());
			// The loop has no exit of its own and ends only when the thread is stopped from
			// outside. Failed reads are not reported to the subscriber and are retried at once.
			while (true)
			{
				IOperationResult iResult=Read();
				
				if (iResult.Success==true)
				{
					if (iResult.Obj!=null)
					{
						CallInterface(iResult);
					}
				}
			}

		}

		public override string ToString()
		{
			return Key.ToString();
		}
	}
	//=========================================================================


}

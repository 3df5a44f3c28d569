namespace RENBEMEX.OMS.Common
{
	/// <summary>
	/// Receive end of a queue channel; messages are delivered to the subscriber set through
	/// ReceiveSubscriber.
	/// </summary>
	public interface IChannelListener
	{				
		#region All Properties
		 IChannelCallBack ReceiveSubscriber { set;}	
		#endregion
     	
		#region All Public Methods

		/// <summary>
		///  It will subscibe the channel as data receive end and start listening for incoming messages on this channel. 
		/// </summary>
		 IOperationResult StartListening();	

		void StopListening();
		
		/// <summary>
		/// Peek returns the next message without removing it, while Read takes it off the channel.
		/// </summary>
		IOperationResult Peek();
		IOperationResult Read();	
		IOperationResult IsReadable {get;}
		                #endregion        
	}
}

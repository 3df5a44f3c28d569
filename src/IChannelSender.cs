namespace RENBEMEX.OMS.Common
{
	public interface IChannelSender
	{
		//Documented Overload Function
		IOperationResult Send (object rawdata, PRIORITY ePRIORITY, string label,int AppSpecific);
		/// <summary>
		/// Shorter overloads drop AppSpecific, then label, letting the sender apply its own values.
		/// </summary>
		IOperationResult Send (object RawData, PRIORITY ePRIORITY, string label);
		IOperationResult Send (object RawData, PRIORITY ePRIORITY);		
		 /// <summary>
		 /// Reports through the caller's oResult instead of returning one, so one result object can
		 /// be reused across sends.
		 /// </summary>
		 void XpressSend(byte[] rawdata, PRIORITY ePRIORITY, IOperationResult oResult);

		//Undocumented  Overload Function
		//ePriority and Label will not be available
		IOperationResult Send (object RawData);
		
		 IOperationResult IsWriteable {get;}

		
	}
}

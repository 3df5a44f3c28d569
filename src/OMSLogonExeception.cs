namespace RENBEMEX.OMS.Common
{
	using System;
	
	// This is thrown when there is a failure to logon with the OMS Services
	public class OMSLogonExeception : Exception
	{
		// Constructors
		public OMSLogonExeception() 
			: base("Logon Authentication Failure with OMS...") 
		{ 
		}

		/// <summary>
		/// The detail is appended directly after the fixed text, with no separator.
		/// </summary>
		public OMSLogonExeception(string errorstring) 
			: base("Logon Authentication Failure with OMS..." + errorstring) 
		{ 
		}
	}
}

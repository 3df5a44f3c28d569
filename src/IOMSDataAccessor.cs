/*
 * Declares an OMS data access contract with an Initialize and DeInitialize lifecycle, select calls
 * named by message with value arrays, and cache clearing.
 */
using System.Timers;
using System.Data.SqlClient;

namespace RENBEMEX.OMS.Common
{	    
	public interface IOMSDataAccessor
	{	    
			void UpdateMessage(object Message);
			object SelectMethod(string message, object[] ValueArray, bool CacheFlag);
			/// <summary>
			/// Adds a donotCache flag beside CacheFlag; how the two combine rests with the
			/// implementer.
			/// </summary>
			object SelectMethod(string message, object[] ValueArray, bool CacheFlag, bool donotCache);
			object SelectReader(string message,object[] ValueArray);
			void Initialize(OMSDataAccessorInfo ObjOMSData);			
			void DeInitialize();		    
			bool ClearCache();
			bool ClearCache(string message);
			void Dispose();			
	}
}

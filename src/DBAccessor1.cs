/*
 * Both EstablishConnection overloads return true without using their arguments, CloseConnection
 * does nothing, and ExecuteProcedure returns null for any name, so callers must treat null as no
 * result.
 */
using System.Data;

namespace RENBEMEX.OMS.Common
{
		public class DBAccessor1
	    {
		public DBAccessor1()
		{
		}

		public bool EstablishConnection(string ConnectionString)
		{
            return true;
		}

        public bool EstablishConnection(string server,string database,string userId,string password)
        {
            return true;
        }

        public void CloseConnection()
		{

		}

		public DataSet ExecuteProcedure(string procedureName)
		{
           return null;
		}
		

	}
	
}

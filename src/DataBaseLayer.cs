/*
 * Abstract base that keeps a connection string for a data base layer, tied by its type parameters
 * to one ADO.NET provider's parameter, reader, connection, transaction, adapter and command
 * classes. Rolling back to a save point and setting one are left to derived classes.
 */
using System;
using System.Data;
using System.Data.Common;

namespace RENBEMEX.OMS.Common
{
    /// <summary>
    /// Base of a provider-specific data base layer (see OdbcDataBase).
    /// </summary>
    public abstract class DataBaseLayer<TParameter, TDataReader, TConnection, TTransaction, TDataAdapter, TCommand>
        where TParameter : DbParameter
        where TDataReader : DbDataReader
        where TConnection : DbConnection
        where TTransaction : DbTransaction
        where TDataAdapter : DbDataAdapter
        where TCommand : DbCommand
    {
        /// <summary>
        /// Protected so derived classes can read it; only the constructor here sets it.
        /// </summary>
        protected string m_ConnectionString;

        protected DataBaseLayer(string ConnectionString)
        {
            m_ConnectionString = ConnectionString;
        }

        public abstract bool RollBackTransaction(string SavePointName);

        public abstract bool SaveTransactionPoint(string SavePointName);
    }
}

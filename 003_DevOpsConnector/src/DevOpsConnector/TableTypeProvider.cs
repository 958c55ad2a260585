/*
 * Reports TABLE as the only table type and VIEW as the only view type. The connection is only
 * stored and returned for ISupportConnection, and subclasses may override both lists.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal class TableTypeProvider : ITableTypeExtension, ISupportConnection
    {
        private IDataConnection connection = null;

        public void SetConnection(IDataConnection a)
        {
            connection = a;
        }

        public IDataConnection GetConnection()
        {
            return connection;
        }

        public virtual string[] GetTableTypes()
        {
            return new string[] { "TABLE" };
        }

        public virtual string[] GetViewTypes()
        {
            return new string[] { "VIEW" };
        }
    }
}

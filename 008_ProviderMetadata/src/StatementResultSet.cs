using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The result of a stored procedure on a cache database: its rows, read from the command's
    /// reader; once the rows are read, the values of the output parameters are copied back into
    /// the caller's parameters of the same name.
    /// </summary>
    internal class StatementResultSet : IResultSet
    {
        private readonly DbCommand command;
        private readonly QueryParameterCollection parameters;
        private readonly DataReaderResultSet rows;

        public StatementResultSet(DbCommand command, QueryParameterCollection parameters, RealDbDataAccess owner)
        {
            this.command = command;
            this.parameters = parameters;
            rows = new DataReaderResultSet(command, command.ExecuteReader(), null, -1, owner);
        }

        public bool Previous() { return false; }
        public bool Next() { return rows.Next(); }
        public bool Absolute(int row) { return false; }
        public ColumnInfo[] GetMetadata() { return rows.GetMetadata(); }
        public object GetValue(int colIndex) { return rows.GetValue(colIndex); }
        public object GetValue(int colIndex, int dataType) { return rows.GetValue(colIndex, dataType); }
        public int GetColumnCount() { return rows.GetColumnCount(); }
        public int GetRowsAffected() { return rows.GetRowsAffected(); }
        public void AddNextPageWatcher(INextPageWatcher watcher) { }

        public void Close()
        {
            rows.Close();
            if (parameters == null)
                return;
            foreach (DbParameter output in command.Parameters)
            {
                if (output.Direction == ParameterDirection.Input)
                    continue;
                for (int i = 0; i < parameters.Size(); i++)
                {
                    QueryParameter parameter = parameters.Get(i);
                    if (StringUtil.EX(parameter.GetName(), output.ParameterName) || StringUtil.EX("@" + parameter.GetName(), output.ParameterName))
                        parameter.SetValue(output.Value == System.DBNull.Value ? null : output.Value);
                }
            }
        }
    }
}

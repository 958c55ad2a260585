using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Data;
using System.Data.Common;
using ConnectorMetadata;

namespace System.Data.CData.Excel
{
    /// <summary>
    /// A SQL statement on an Excel connection, parsed by the shared SQL engine (EvdeFen.Sql) and
    /// run by the connection's data connection over the part's operations.
    /// </summary>
    public class ExcelCommand : DbCommand
    {
        private ExcelConnection connection;
        private readonly ExcelParameterCollection parameters = new ExcelParameterCollection();

        public ExcelCommand()
        {
        }

        public ExcelCommand(string commandText, ExcelConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (ExcelConnection)value; }
        }

        public new ExcelParameterCollection Parameters
        {
            get { return parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new ExcelParameter();
        }

        private ConnectionAdapter OpenConnection()
        {
            // All three are checked, so running before Open or after Close throws
            // InvalidOperationException rather than a null reference.
            if (connection == null || connection.State != ConnectionState.Open || connection.DataConnection == null)
            {
                throw new InvalidOperationException("The connection is not open.");
            }
            return connection.DataConnection;
        }

        private StatementResult Run()
        {
            EvdeFen.Sql.QueryParameterCollection values = new EvdeFen.Sql.QueryParameterCollection();
            foreach (ExcelParameter parameter in parameters)
            {
                // A leading '@' is stripped so "@id" and "id" bind alike; a null name becomes "",
                // DBNull is passed as null and DbType as its integer value.
                values.Add(new EvdeFen.Sql.QueryParameter((parameter.ParameterName ?? "").TrimStart('@'), (int)parameter.DbType, parameter.Value == DBNull.Value ? null : parameter.Value));
            }
            return OpenConnection().Execute(CommandText, values);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            StatementResult result = Run();
            // The whole result is read into a DataTable before the reader is returned.
            return new ExcelDataReader(result.ToDataTable(), result.RecordsAffected);
        }

        public override int ExecuteNonQuery()
        {
            return Run().RecordsAffected;
        }

        public override object ExecuteScalar()
        {
            // Gives the first column of the first row, or null rather than DBNull when there are
            // no rows; the reader is always disposed.
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) return reader.Read() ? reader.GetValue(0) : null;
        }
    }
}

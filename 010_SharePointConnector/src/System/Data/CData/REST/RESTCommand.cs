using System;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;
using SharePointConnector;

namespace System.Data.CData.REST {
    /// <summary>
    /// A SQL statement run on a RESTConnection: a SELECT gives a RESTDataReader over the rows of
    /// the table's document, INSERT, UPDATE and DELETE their row count, EXEC the procedure's rows.
    /// </summary>
    public class RESTCommand : DbCommand, ICloneable {
        private RESTConnection connection;
        private RESTTransaction transaction;
        private readonly RESTParameterCollection parameters = new RESTParameterCollection();
        private string commandText;
        /// <summary>
        /// Defaults to 60. Execute does not pass it to ExecuteQuery, and within this class only
        /// Clone reads it.
        /// </summary>
        private int commandTimeout = 60;

        public RESTCommand() : this("", null) {
        }

        public RESTCommand(string commandText) : this(commandText, null) {
        }

        public RESTCommand(string commandText, RESTConnection connection) {
            this.commandText = commandText;
            this.connection = connection;
        }

        public override string CommandText {
            get { return commandText; }
            set { commandText = value; }
        }

        public override int CommandTimeout {
            get { return commandTimeout; }
            set { commandTimeout = value; }
        }

        /// <summary>
        /// Starts as 0, which is not a named CommandType value. Execute tests only for
        /// StoredProcedure, so 0, Text and TableDirect all send the text unchanged.
        /// </summary>
        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new RESTConnection Connection {
            get { return connection; }
            set { connection = value; }
        }

        protected override DbConnection DbConnection {
            get { return connection; }
            // A DbConnection of any other type throws InvalidCastException here. Null is accepted
            // and clears the connection.
            set { connection = (RESTConnection)value; }
        }

        public new RESTParameterCollection Parameters {
            get { return parameters; }
        }

        protected override DbParameterCollection DbParameterCollection {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction {
            get { return transaction; }
            // The same rule applies here: only a RESTTransaction or null is accepted. Execute does
            // not pass the transaction on.
            set { transaction = (RESTTransaction)value; }
        }

        public override void Cancel() {
        }

        public override void Prepare() {
        }

        protected override DbParameter CreateDbParameter() {
            return new RESTParameter();
        }

        public new RESTParameter CreateParameter() {
            return new RESTParameter();
        }

        /// <summary>
        /// Runs the statement on the open connection's core connection.
        /// </summary>
        internal IResultSet Execute(int behavior) {
            // Checked before every run. This InvalidOperationException is not a DbException, so
            // callers of ExecuteReader and ExecuteNonQuery receive it through
            // ErrorCatalog.WrapException.
            if (connection == null || connection.State != ConnectionState.Open) {
                throw new InvalidOperationException("The connection must be open to run a command.");
            }
            // For StoredProcedure the text is taken as a bare procedure name, so "GetItems" runs
            // as "EXEC GetItems" with no quoting or trimming.
            string text = CommandType == CommandType.StoredProcedure ? "EXEC " + commandText : commandText;
            return ((CoreConnection)connection.DataConnection).ExecuteQuery(text, parameters.ToQueryParameters(), behavior);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
            // A DbException is rethrown with its type and stack intact. Any other failure,
            // including the closed-connection check, is wrapped.
            try {
                IResultSet results = Execute((int)behavior);
                return new RESTDataReader(results, null, (int)behavior);
            } catch (DbException) {
                throw;
            } catch (Exception ex) {
                throw ErrorCatalog.WrapException(ex);
            }
        }

        public new RESTDataReader ExecuteReader() {
            // The cast cannot fail, since ExecuteDbDataReader returns only a RESTDataReader or
            // throws.
            return (RESTDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        public new RESTDataReader ExecuteReader(CommandBehavior behavior) {
            return (RESTDataReader)ExecuteDbDataReader(behavior);
        }

        public override int ExecuteNonQuery() {
            try {
                // 0 is the value of CommandBehavior.Default.
                return Execute(0).GetRowsAffected();
            } catch (DbException) {
                throw;
            } catch (Exception ex) {
                throw ErrorCatalog.WrapException(ex);
            }
        }

        public override object ExecuteScalar() {
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) {
                // Returns null, not DBNull, when there is no row or no column. The reader is
                // disposed before the value is returned.
                return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
            }
        }

        public object Clone() {
            // The clone shares the same connection object. The transaction, DesignTimeVisible and
            // UpdatedRowSource are not copied, and each new parameter carries only ParameterName
            // and Value.
            RESTCommand clone = new RESTCommand(commandText, connection);
            clone.CommandType = CommandType;
            clone.CommandTimeout = commandTimeout;
            foreach (RESTParameter parameter in parameters) {
                clone.Parameters.Add(new RESTParameter(parameter.ParameterName, parameter.Value));
            }
            return clone;
        }
    }
}

namespace System.Data.CData.Access {
    using System;
    using System.Data;
    using System.Data.Common;
    using global::EvdeFen.Sql;
    using StatementType = System.Data.StatementType;


    /// <summary>
    /// A strongly typed instance of System.Data.Common.DbCommandBuilder. Automatically generates SQL from a select command to support DataAdapter operations.
    /// </summary>
    public class AccessCommandBuilder : System.Data.Common.DbCommandBuilder {

        static internal byte[] h;
        /// <summary>
        /// Initializes a new instance of the AccessCommandBuilder class.
        /// </summary>
        public AccessCommandBuilder() {
            // Quote characters come from the provider configuration and fall back to square
            // brackets when nothing is configured.
            base.QuotePrefix = ((string) (dcp210L.AccessProviderOptions.n.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierOpenQuote, "[")));
            base.QuoteSuffix = ((string) (dcp210L.AccessProviderOptions.n.GetConfigAsString(global::EvdeFen.Sql.DbOptions.IdentifierCloseQuote, "]")));
        }

        /// <summary>
        /// Initializes a new instance of the AccessCommandBuilder class.
        /// </summary>
        public AccessCommandBuilder(AccessDataAdapter dataAdapter) : 
                this() {
            this.DataAdapter = dataAdapter;
        }

        /// <summary>
        /// Fills the command's parameter collection from its statement. Out-of-memory and
        /// stack-overflow failures are swallowed here, so the caller gets no exception and any
        /// parameters may be partly filled.
        /// </summary>
        public static void DeriveParameters(AccessCommand command) {
            if ((command == null)) {
                throw dcp210L.DbExceptionFactory.t(new ArgumentNullException("command"));
            }
            try {
                command.FillDeriveParameters();
            }
            catch (OutOfMemoryException) {
                // Only an open connection is closed; a closed or missing connection is left as it
                // is.
                if ((((command != null) 
                            && (command.Connection != null)) 
                            && (command.Connection.State == ConnectionState.Open))) {
                    command.Connection.Close();
                }
            }
            catch (StackOverflowException) {
                if ((((command != null) 
                            && (command.Connection != null)) 
                            && (command.Connection.State == ConnectionState.Open))) {
                    command.Connection.Close();
                }
            }
        }

        /// <summary>
        /// Applies the parameter information.
        /// </summary>
        /// <remarks>
        /// This API supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </remarks>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
        }

        /// <summary>
        /// Provides quotes for an identifier.
        /// </summary>
        public override string QuoteIdentifier(string unquoted) {
            // Backslashes are escaped first so the backslashes added before brackets are not
            // doubled again. For example, a]b\c becomes [a\]b\\c].
            unquoted = unquoted.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
            return (QuotePrefix + (unquoted + QuoteSuffix));
        }

        /// <summary>
        /// Removes the specified starting and ending quote from the given string.
        /// </summary>
        public override string UnquoteIdentifier(string quoted) {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(quoted)) {
                return quoted;
            }
            // Only bracket-prefixed input is unwrapped. The first and last characters are dropped
            // and the escaping added by QuoteIdentifier is undone.
            if ((quoted[0] == '[')) {
                quoted = quoted.Substring(1, (quoted.Length - 2));
                quoted = quoted.Replace("\\" + "[", "[").Replace("\\" + "]", "]").Replace("\\\\", "\\");
            }
            return quoted;
        }

        /// <summary>
        /// Gets or sets a System.Data.CData.Access.AccessDataAdapter for which SQL statements are automatically generated.
        /// </summary>
        public AccessDataAdapter DataAdapter {
            get {
                 return (AccessDataAdapter)base.DataAdapter; 
            }
            set {
                base.DataAdapter = (System.Data.Common.DbDataAdapter)value; 
            }
        }

        /// <summary>
        /// Gets the automatically generated System.Data.CData.Access.AccessCommand object required to perform deletions.
        /// </summary>
        public new AccessCommand GetDeleteCommand() {
            return (AccessCommand)base.GetDeleteCommand();
        }

        /// <summary>
        /// Gets the automatically generated System.Data.CData.Access.AccessCommand object required to perform deletions.
        /// </summary>
        public new AccessCommand GetDeleteCommand(bool useColumnsForParameterNames) {
            return (AccessCommand)base.GetDeleteCommand(useColumnsForParameterNames);
        }

        /// <summary>
        /// Gets the automatically generated System.Data.CData.Access.AccessCommand object required to perform insertions.
        /// </summary>
        public new AccessCommand GetInsertCommand() {
            return (AccessCommand)base.GetInsertCommand();
        }

        /// <summary>
        /// Gets the automatically generated System.Data.CData.Access.AccessCommand object required to perform insertions.
        /// </summary>
        public new AccessCommand GetInsertCommand(bool useColumnsForParameterNames) {
            return (AccessCommand)base.GetInsertCommand(useColumnsForParameterNames);
        }

        /// <summary>
        /// Returns the name of the specified parameter in the format @p#.
        /// </summary>
        protected override string GetParameterName(int ordinal) {
            // Ordinal 3 gives "@p3". Placeholders use this same named form.
            return ("@p" + ordinal);
        }

        /// <summary>
        /// Returns the full parameter name, given the partial parameter name.
        /// </summary>
        protected override string GetParameterName(string name) {
            return ("@" + name);
        }

        /// <summary>
        /// Returns the placeholder for the parameter in the associated SQL statement.
        /// </summary>
        protected override string GetParameterPlaceholder(int ordinal) {
            return GetParameterName(ordinal);
        }

        /// <summary>
        /// Returns the schema table for the System.Data.CData.Access.AccessCommand.
        /// </summary>
        /// <remarks>
        /// This API supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </remarks>
        protected override DataTable GetSchemaTable(DbCommand srcCommand) {
            // SchemaOnly together with KeyInfo returns column metadata, including key columns,
            // without fetching any rows.
            using (IDataReader reader = srcCommand.ExecuteReader((CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))) {
                return reader.GetSchemaTable();
            }
        }

        /// <summary>
        /// Gets the automatically generated System.Data.CData.Access.AccessCommand object required to perform updates.
        /// </summary>
        public new AccessCommand GetUpdateCommand() {
            return (AccessCommand)base.GetUpdateCommand();
        }

        /// <summary>
        /// Gets the automatically generated System.Data.CData.Access.AccessCommand object required to perform updates.
        /// </summary>
        public new AccessCommand GetUpdateCommand(bool useColumnsForParameterNames) {
            return (AccessCommand)base.GetUpdateCommand(useColumnsForParameterNames);
        }

        /// <summary>
        /// The System.Data.Common.DbCommandBuilder requires a handler for RowUpdating to ensure any parameters in the generated query will be added to the IDataParameterCollection.
        /// </summary>
        /// <remarks>
        /// This API supports the .NET Framework infrastructure and is not intended to be used directly from your code.
        /// </remarks>
        protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
            // The base class calls this for the adapter being detached, which is the current one,
            // and for the adapter being attached. So the handler is removed from the first and
            // added to the second.
            if ((adapter == base.DataAdapter)) {
                ((AccessDataAdapter)adapter).RowUpdating -= OnRowUpdatingHandler;
            }
            else {
                ((AccessDataAdapter)adapter).RowUpdating += OnRowUpdatingHandler;
            }
        }

        private void OnRowUpdatingHandler(object sender, System.Data.Common.RowUpdatingEventArgs e) {
            this.RowUpdatingHandler(e);
        }

        /// <summary>
        /// Gets the System.Data.ConflictOption in use, which is always OverwriteChanges.
        /// </summary>
        public override ConflictOption ConflictOption {
            get {
                 // A fixed value: generated update and delete statements never add concurrency
                 // checks on original values.
                 return System.Data.ConflictOption.OverwriteChanges; 
            }
        }
    }
}

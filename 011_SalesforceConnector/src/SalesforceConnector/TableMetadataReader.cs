/*
 * Lists the tables exposed by the connection as result rows. ProcessRequest runs
 * ConnectionObjectHandler with this object as the record sink, and AddTableRow filters, renames
 * and buffers each table row in tableRows. Only after all rows are collected are optional
 * descriptions fetched, keyed by the original API names kept in internalTableNames. The buffered
 * rows are then written out, followed by an extra OrderItemsRest row when EnableOrderAPI is set.
 */
namespace SalesforceConnector {
	using System;

    internal class TableMetadataReader : SalesforceStatementProcessor, ICommand, IExecutionContext {
        void ICommand.Execute(CommandContext context) { ProcessRequest(context); }
        public void ProcessRequest(CommandContext context)
        {
            if (!ConnectionStringParser2.Kh(context))
            {
                return;
            }
            IAuditContext connection = (IAuditContext)context.GetObject("connection");
            // ExposeNonqueryable overrides the default of false only when it is present, and a
            // non-boolean value falls back to false.
            if (!StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("ExposeNonqueryable")))
            {
                exposeNonQueryable = StringUtil.GetBoolean(connection.GetConnectionProperty("ExposeNonqueryable"), false);
            }
            this.Initialize(context);
            StringUtil.NC(context.GetInputItem(), RequestParams, false);
            RequestParams.SetValue("connectionobject", ConnectionObject);
            ResultRows.Clear();
            context.Execute(new ConnectionObjectHandler(), RequestParams, this);
            // Descriptions are fetched for the Tables or TablesAndColumns setting, compared
            // case-insensitively. Any other value, or none, skips both the lookup and the
            // Description column.
            bool includeDescriptions = StringUtil.EqualsIgnoreCase(RequestParams.GetValue("IncludeMetadataDescription"), "Tables") || StringUtil.EqualsIgnoreCase(RequestParams.GetValue("IncludeMetadataDescription"), "TablesAndColumns");
            DescriptionResolver descriptions = null;
            if (includeDescriptions)
            {
                descriptions = new DescriptionResolver(internalTableNames);
                context.ExecuteCommand(descriptions, RequestParams);
            }
            GenericEnumerator<DataRow2> enumerator = tableRows.o();
            try
            {
                while (enumerator.MoveNext())
                {
                    DataRow2 table = enumerator.Current;
                    foreach (string column in table.ListNames())
                    {
                        ExecutionContext.AddColumn(column, table.GetValue(column));
                    }
                    if (descriptions != null)
                    {
                        // The lookup uses the internal value, which is the name before any
                        // display-name or suffix change.
                        ExecutionContext.AddColumn("Description", descriptions.Q(table.GetValue("internal")));
                    }
                    ExecutionContext.EndRow();
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    ((IDisposable)enumerator).Dispose();
                }
            }
            // This extra row follows the real tables and takes its catalog and schema from the
            // connection.
            if (connection.aX("EnableOrderAPI", false))
            {
                ExecutionContext.GetCurrentRow().dr(null);
                ExecutionContext.AddColumn("TableName", "OrderItemsRest");
                ExecutionContext.AddColumn("BaseCatalogName", connection.GetCatalogName());
                ExecutionContext.AddColumn("BaseSchemaName", connection.GetSchemaName());
                ExecutionContext.AddColumn("TableType", "TABLE");
                ExecutionContext.AddColumn("SupportGetDeleted", "false");
                ExecutionContext.EndRow();
            }
        }
        
        public string GetSourceName()
        {
            return null;
        }
        
        void IExecutionContext.OnRecord(DataRow2 row) { AddTableRow(row); }
        public void AddTableRow(DataRow2 table)
        {
            // Non-queryable tables are dropped unless ExposeNonqueryable is true. The queryable
            // text is lower-cased before it is compared with true.
            if (exposeNonQueryable || table.GetValue("queryable").ToLower().Equals("true"))
            {
                // internal keeps the original name before any renaming below.
                table.SetValue("internal", table.GetValue("tablename"));
                internalTableNames.Add(table.GetValue("tablename"));
                // Display-name mode replaces the name with the label, made unique against names
                // already taken, and tableNames holds the lower-cased names for those checks. With
                // neither mode set, the name is kept and tableNames is not updated.
                if (UseDisplayNames)
                {
                    string displayName = SalesforceStatementProcessor.GetUniqueName(tableNames, table.GetValue("label"));
                    table.SetValue("tablename", displayName);
                    tableNames.Add(displayName.ToLower());
                }
                else if (StripCustomSuffix)
                {
                    string tableName = table.GetValue("tablename");
                    if (tableName.EndsWith("__c"))
                    {
                        // Custom names lose their last three characters, so Invoice__c becomes
                        // Invoice, and the full name is also passed to GetUniqueNameWithSuffix.
                        string shortName = SalesforceStatementProcessor.GetUniqueNameWithSuffix(tableNames, StringHelper.S(tableName, 0, tableName.Length - 3), tableName);
                        table.SetValue("tablename", shortName);
                        tableNames.Add(shortName.ToLower());
                    }
                    else
                    {
                        tableNames.Add(tableName.ToLower());
                    }
                }
                table.SetValue("BaseCatalogName", Connection.GetCatalogName());
                table.SetValue("BaseSchemaName", Connection.GetSchemaName());
                table.SetValue("TableType", "TABLE");
                // Rows are buffered instead of written now, so descriptions can be fetched for the
                // complete name list first.
                tableRows.Add(table);
            }
        }
        
        private bool exposeNonQueryable = false;
        
        /// <summary>
        /// Lower-cased output names already used, which the uniqueness helpers check against.
        /// </summary>
        private readonly ItemList<string> tableNames = new ItemList<string>();
        
        /// <summary>
        /// Accepted rows held until every record has arrived.
        /// </summary>
        private readonly ItemList<DataRow2> tableRows = new ItemList<DataRow2>();
        
        /// <summary>
        /// Original API names in arrival order, handed to DescriptionResolver.
        /// </summary>
        private readonly ItemList<string> internalTableNames = new ItemList<string>();
    }
}

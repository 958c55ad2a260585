using System;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;

using System.ComponentModel;
using System.Drawing.Design;

using System.Data.CData.REST;

namespace System.Data.CData.REST {
    /// <summary>
    /// Represents a set of command and a database connection that are used to fill the DataSet and update the data source.
    /// </summary>
    [ToolboxItem("System.Data.CData.REST.RESTDataAdapterToolboxItem, System.Data.CData.REST.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
    [Designer("System.Data.CData.REST.RESTDataAdapterDesigner, System.Data.CData.REST.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]

    public class RESTDataAdapter : SharePointConnector.DataAdapterBase, IDbDataAdapter, IDataAdapter {
        /// <summary>
        /// The explicit IDbDataAdapter setters cast to RESTCommand. Any other command type throws
        /// InvalidCastException, while null is stored as is.
        /// </summary>
        private RESTCommand selectCommand;
        private RESTCommand insertCommand;
        private RESTCommand updateCommand;
        private RESTCommand deleteCommand;

        #region License
        /// <summary>
        /// The setter discards any value, so this property always shows the same text.
        /// </summary>
        [Description("Information about the component. Click to visit the product web page.")]
        [DefaultValue("CData ADO.NET Provider for REST 2021 - www.vendor.example")]
        [ParenthesizePropertyName(true)]
        [Editor(typeof(AboutRESTConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string About { get { return "CData ADO.NET Provider for REST 2021 [Build 8091]"; } set { } }
        #endregion

        /// <summary>
        /// Initializes a new instance of the RESTDataAdapter class.
        /// </summary>
        public RESTDataAdapter() : base() {
        }

        /// <summary>
        /// Initializes a new instance of the RESTDataAdapter class with the specified RESTCommand as the SelectCommand property.
        /// </summary>
        /// <param name="command">The query used to select records in the data source.</param>
        public RESTDataAdapter(RESTCommand command) {
            // This command's connection becomes the one GetConnection returns first.
            selectCommand = command;
        }

        /// <summary>
        /// Initializes a new instance of the RESTDataAdapter class with a SelectCommand and a RESTConnection object.
        /// </summary>
        /// <param name="commandText">The text of the query.</param>
        /// <param name="connection">A connection object.</param>
        /// <remarks>
        /// Initializes a new instance of the RESTDataAdapter class with a SelectCommand and a RESTConnection object.
        /// </remarks>
        public RESTDataAdapter(string commandText, RESTConnection connection) {
            this.selectCommand = new RESTCommand(commandText, connection);
        }

        /// <summary>
        /// Initializes a new instance of the RESTDataAdapter class with a SelectCommand and a connection string.
        /// </summary>
        /// <param name="commandText">The text of the query.</param>
        /// <param name="connectionString">The connection string used to open the connection.</param>
        public RESTDataAdapter(string commandText, string connectionString) {
            // The adapter creates this connection from the string, but nothing in this class
            // opens, closes or disposes it.
            this.selectCommand = new RESTCommand(commandText, new RESTConnection(connectionString));

        }

        /// <summary>
        /// Gets or sets a value which indicates the max batch size
        /// </summary>
        public override int UpdateBatchSize {
            // The batch size is held by the base class, and any range checks on it happen there.
            get { return GetUpdateBatchSize(); }
            set { SetUpdateBatchSize(value); }
        }

        /// <summary>
        /// Gets or sets a RESTCommand for selecting records in a DataSet.
        /// </summary>
        public RESTCommand SelectCommand {
            get { return selectCommand; }
            set { selectCommand = value; }
        }

        IDbCommand IDbDataAdapter.SelectCommand {
            get { return selectCommand; }
            // Throws InvalidCastException for a non-RESTCommand, unlike the typed property.
            set { selectCommand = (RESTCommand)value; }
        }

        /// <summary>
        /// Gets or sets a RESTCommand for inserting new records into the data source.
        /// </summary>
        public RESTCommand InsertCommand {
            get { return insertCommand; }
            set { insertCommand = value; }
        }

        IDbCommand IDbDataAdapter.InsertCommand {
            get { return insertCommand; }
            set { insertCommand = (RESTCommand)value; }
        }

        /// <summary>
        /// Gets or sets a RESTCommand for updating records in the data source.
        /// </summary>
        public RESTCommand UpdateCommand {
            get { return updateCommand; }
            set { updateCommand = value; }
        }

        IDbCommand IDbDataAdapter.UpdateCommand {
            get { return updateCommand; }
            set { updateCommand = (RESTCommand)value; }
        }

        /// <summary>
        /// Gets or sets a RESTCommand for deleting records from the data source.
        /// </summary>
        public RESTCommand DeleteCommand {
            get { return deleteCommand; }
            set { deleteCommand = value; }
        }

        IDbCommand IDbDataAdapter.DeleteCommand {
            get { return deleteCommand; }
            set { deleteCommand = (RESTCommand)value; }
        }

        /// <summary>
        /// Updates the data source with the changes in the given DataTable.
        /// </summary>
        /// <param name="dataTable">The DataTable holding the changed rows.</param>
        public int Update(DataTable dataTable) {
            return base.Update(dataTable);
        }

        /// <summary>
        /// This member overrides DbDataAdapter.CreateRowUpdatedEvent.
        /// </summary>
        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
            // Provider-specific arguments, so RowUpdated handlers receive
            // TemplateRowUpdatedEventArgs.
            return new TemplateRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }
        /// <summary>
        /// This member overrides DbDataAdapter.CreateRowUpdatingEvent.
        /// </summary>
        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
            // Likewise, RowUpdating handlers receive TemplateRowUpdatingEventArgs.
            return new TemplateRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
        }

        /// <summary>
        /// These are shared static keys into each instance's Events list. Handlers stay per
        /// adapter, and the keys must not be swapped between the two events.
        /// </summary>
        private static readonly object EventRowUpdated = new object();
        private static readonly object EventRowUpdating = new object();

        /// <summary>
        /// Occurs during RESTDataAdapter.Update() before a command is executed against the data source. The attempt to update is made, so the event fires.
        /// </summary>
        public event RowUpdatingEventHandler RowUpdating {
            add { Events.AddHandler(EventRowUpdating, value); }
            remove { Events.RemoveHandler(EventRowUpdating, value); }
        }

        /// <summary>
        /// Occurs during RESTDataAdapter.Update() after a command is executed against the data source. The attempt to update is made, so the event fires.
        /// </summary>
        public event RowUpdatedEventHandler RowUpdated {
            add { Events.AddHandler(EventRowUpdated, value); }
            remove { Events.RemoveHandler(EventRowUpdated, value); }
        }

        /// <summary>
        /// This Method overrides DbDataAdapter.OnRowUpdating. It provides notification that an update to a specified row
        /// is about to occur.
        /// </summary>
        /// <param name="value">An System.Data.Common.RowUpdatingEventArgs that contains the event data.</param>
        protected override void OnRowUpdating(RowUpdatingEventArgs value) {
            // Only handlers added through RowUpdating are raised. Null event data is silently not
            // dispatched.
            RowUpdatingEventHandler handler = (RowUpdatingEventHandler)Events[EventRowUpdating];
            if((null != handler) && (null != value)) {
                handler(this, value);
            }
        }

        /// <summary>
        /// This Method overrides DbDataAdapter.OnRowUpdated. It provides notification that an update to a specified row
        /// has successfully updated the row within the System.Data.Common.DataSet.
        /// </summary>
        /// <param name="value">An System.Data.Common.RowUpdatedEventArgs that contains the event data.</param>
        protected override void OnRowUpdated(RowUpdatedEventArgs value) {
            RowUpdatedEventHandler handler = (RowUpdatedEventHandler)Events[EventRowUpdated];
            if((null != handler) && (null != value)) {
                handler(this, value);
            }
        }

        protected override DbException CreateDbException(string message, Exception innerException) {
            // Every adapter error is reported with code 500, whatever the cause.
            return SharePointConnector.ErrorCatalog.CreateRestException(500, message, innerException);
        }

        /// <summary>
        /// Returns the first non-null connection in the order select, insert, update, delete. It
        /// returns null when no command has one, and other commands' connections are ignored.
        /// </summary>
        protected override SharePointConnector.ConnectionBase3 GetConnection() {
            if (selectCommand != null && selectCommand.Connection != null)
                return selectCommand.Connection;
            if (insertCommand != null && insertCommand.Connection != null)
                return insertCommand.Connection;
            if (updateCommand != null && updateCommand.Connection != null)
                return updateCommand.Connection;
            if (deleteCommand != null && deleteCommand.Connection != null)
                return deleteCommand.Connection;
            return null;
        }
    }
}

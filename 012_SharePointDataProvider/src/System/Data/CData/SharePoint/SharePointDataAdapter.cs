using System.ComponentModel;
using System.Data;
using System.Data.Common;
using SharePointDataProvider;

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// Provides notification of the SQL statement which is about to be executed against a Data Source.
	/// </summary>
	/// <remarks>
	/// The RowUpdating event is raised prior to the execution of the SQL statement against the Source.
	/// </remarks>
	sealed class TemplateRowUpdatingEventArgs : RowUpdatingEventArgs {
		/// <summary>
		/// RowUpdatingEventArgs constructor.
		/// </summary>
		/// <param name="row">DataRow</param>
		/// <param name="command">command</param>
		/// <param name="statementType">StatementType</param>
		/// <param name="tableMapping">DataTableMapping</param>
		public TemplateRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			: base(row, command, statementType, tableMapping)
		{
		}
	}
	/// <summary>
	/// Provides notification of the SQL statement which is executed against a Data Source.
	/// </summary>
	/// <remarks>
	/// The RowUpdated event is raised upon the execution of the SQL statement against the Source.
	/// </remarks>
	sealed class TemplateRowUpdatedEventArgs : RowUpdatedEventArgs {
		/// <summary>
		/// RowUpdatedEventArgs constructor.
		/// </summary>
		/// <param name="row">DataRow</param>
		/// <param name="command">command</param>
		/// <param name="statementType">StatementType</param>
		/// <param name="tableMapping">DataTableMapping</param>
		public TemplateRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			: base(row, command, statementType, tableMapping)
		{
		}
	}

	/// <summary>
	/// DataAdapter.
	/// </summary>
	[ToolboxItem("System.Data.CData.SharePoint.SharePointDataAdapterToolboxItem, System.Data.CData.SharePoint.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
	[Designer("System.Data.CData.SharePoint.SharePointDataAdapterDesigner, System.Data.CData.SharePoint.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
	public class SharePointDataAdapter : DataAdapterBase, IDbDataAdapter
	{
		/// <summary>
		/// Commands are stored typed. The IDbDataAdapter setters cast, so assigning another
		/// provider's command throws InvalidCastException, while null is accepted.
		/// </summary>
		SharePointCommand selectCommand;
		SharePointCommand insertCommand;
		SharePointCommand updateCommand;
		SharePointCommand deleteCommand;

		/// <summary>
		/// Keys into the inherited Events list. Object identity distinguishes the two events, so
		/// each key must stay a single static instance.
		/// </summary>
		private static readonly object EventRowUpdated = new object();
		private static readonly object EventRowUpdating = new object();

		/// <summary>
		/// Creates a new SharePointDataAdapter.
		/// </summary>
		public SharePointDataAdapter()
		{
		}

		/// <summary>
		/// Creates a new SharePointDataAdapter.
		/// </summary>
		/// <param name="command">The SharePointCommand to use to create this SharePointDataAdapter.</param>
		public SharePointDataAdapter(SharePointCommand command)
		{
			// Only the select command is set; insert, update and delete stay null until assigned.
			selectCommand = command;
		}

		/// <summary>
		/// Creates a new SharePointDataAdapter.
		/// </summary>
		/// <param name="commandText">The query that you want to use to create this SharePointDataAdapter.</param>
		/// <param name="connection">The SharePointConnection to use to create this SharePointDataAdapter.</param>
		public SharePointDataAdapter(string commandText, SharePointConnection connection)
		{
			selectCommand = new SharePointCommand(commandText, connection);
		}

		/// <summary>
		/// Creates a new SharePointDataAdapter.
		/// </summary>
		/// <param name="commandText">The query that you want to use to create this SharePointDataAdapter.</param>
		/// <param name="connectionString">The Connection String to use to create this SharePointDataAdapter.</param>
		public SharePointDataAdapter(string commandText, string connectionString)
		{
			// The connection created here is reachable only through SelectCommand.Connection.
			selectCommand = new SharePointCommand(commandText, new SharePointConnection(connectionString));
		}

		/// <summary>
		/// Sets the SQL batch size to use in submitting DML statements against the server.
		/// </summary>
		/// <remarks>
		/// Setting a value greater than 1 enables batching on the connection, and requires explicit commit.
		/// </remarks>
		public override int UpdateBatchSize
		{
			// The batch size is held by the base class. Per the remarks, values above 1 require an
			// explicit commit.
			get { return X(); }
			set { I(value); }
		}
		
		/// <summary>
		/// Gets or sets a SQL command for selecting records from the data source.
		/// </summary>
		public SharePointCommand SelectCommand
		{
			get
			{
				return selectCommand;
			}
			set {
				selectCommand = value;
			}
		}
		
		/// <summary>
		/// Gets or sets a SQL command for selecting records from the data source.
		/// </summary>
		IDbCommand IDbDataAdapter.SelectCommand
		{
			get
			{
				return selectCommand;
			}
			set
			{
				// A command from another provider throws InvalidCastException here.
				selectCommand = (SharePointCommand) value;
			}
		}

		/// <summary>
		/// Gets or sets a SQL command used for inserting new records into the data source.
		/// </summary>
		public SharePointCommand InsertCommand {
			get {
				return insertCommand;
			}
			set {
				insertCommand = value;
			}
		}

		/// <summary>
		/// Gets or sets a SQL command used for inserting new records into the data source.
		/// </summary>
		IDbCommand IDbDataAdapter.InsertCommand {
			get {
				return insertCommand;
			}
			set {
				insertCommand = (SharePointCommand) value;
			}
		}
		
		/// <summary>
		/// Gets or sets a SQL command used for updating records int the data source.
		/// </summary>
		public SharePointCommand UpdateCommand {
			get {
				return updateCommand;
			}
			set {
				updateCommand = value;
			}
		}

		/// <summary>
		/// Gets or sets a SQL command used for updating records int the data source.
		/// </summary>
		IDbCommand IDbDataAdapter.UpdateCommand {
			get {
				return updateCommand;
			}
			set {
				updateCommand = (SharePointCommand) value;
			}
		}

		/// <summary>
		/// Gets or sets a SQL command for deleting records from the data set.
		/// </summary>
		public SharePointCommand DeleteCommand {
			get {
				return deleteCommand;
			}
			set {
				deleteCommand = value;
			}
		}

		/// <summary>
		/// Gets or sets a SQL command for deleting records from the data set.
		/// </summary>
		IDbCommand IDbDataAdapter.DeleteCommand {
			get {
				return deleteCommand;
			}
			set {
				deleteCommand = (SharePointCommand) value;
			}
		}
		
		/// <summary>
		/// Updates the rows in the specified data table with the values from the data source.
		/// </summary>
		/// <param name="dataTable">The data to update.</param>
		/// <returns>The number of rows that were successfully updated.</returns>
		public int Update(DataTable dataTable)
		{
			return base.Update(dataTable);
		}
		
		/// <summary>
		/// Called by Update() to create a new TemplateRowUpdatedEventArgs.
		/// </summary>
		/// <param name="dataRow">The DataRow to use in the command execution.</param>
		/// <param name="command">The SQL Statement to execute.</param>
		/// <param name="statementType">The StatementType of the command.</param>
		/// <param name="tableMapping">The DataTableMapping</param>
		/// <returns>A TemplateRowUpdatedEventArgs using the specified parameters.</returns>
		protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			// Provider-specific arguments let RowUpdated handlers receive this provider's event
			// type.
			return new TemplateRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
		}

		/// <summary>
		/// Called by Update() to create a new TemplateRowUpdatingEventArgs object.
		/// </summary>
		/// <param name="dataRow">The DataRow to use.</param>
		/// <param name="command">The SQL statement to use.</param>
		/// <param name="statementType">The Type of the SQL statement.</param>
		/// <param name="tableMapping">The DataTableMapping to use.</param>
		/// <returns>A new TemplateRowUpdatingEventArgs object.</returns>
		protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			// Provider-specific arguments let RowUpdating handlers receive this provider's event
			// type.
			return new TemplateRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
		}

		/// <summary>
		/// Called by Update() global event handler.
		/// </summary>
		/// <param name="value">A TemplateRowUpdatingEventArgs object to use in the event handler.</param>
		protected override void OnRowUpdating(RowUpdatingEventArgs value)
		{
			// Handlers are invoked only if someone subscribed; a null argument object is dropped
			// instead of being passed on.
			var handler = (RowUpdatingEventHandler) Events[EventRowUpdating];
			if((null != handler) && (null != value))
			{
				handler(this, value);
			}
		}
		
		/// <summary>
		/// Called by Update() global event handler.
		/// </summary>
		/// <param name="value">A TemplateRowUpdatedEventArgs object to use in the event handler.</param>
		protected override void OnRowUpdated(RowUpdatedEventArgs value)
		{
			// Handlers are invoked only if someone subscribed; a null argument object is dropped
			// instead of being passed on.
			var handler = (RowUpdatedEventHandler) Events[EventRowUpdated];
			if((null != handler) && (null != value))
			{
				handler(this, value);
			}
		}
		
		/// <summary>
		/// Occurs during Update before a command is executed against the data source.
		/// </summary>
		public event System.Data.CData.SharePoint.RowUpdatingEventHandler RowUpdating
		{
			// Add and remove must use the same key that OnRowUpdating reads, or handlers are never
			// called.
			add { Events.AddHandler(EventRowUpdating, value); }
			remove { Events.RemoveHandler(EventRowUpdating, value); }
		}

		/// <summary>
		///  Occurs just after a command is executed against the data source.
		/// </summary>
		public event System.Data.CData.SharePoint.RowUpdatedEventHandler RowUpdated
		{
			// Add and remove must use the same key that OnRowUpdated reads, or handlers are never
			// called.
			add { Events.AddHandler(EventRowUpdated, value); }
			remove { Events.RemoveHandler(EventRowUpdated, value); }
		}

		/// <summary>
		/// Creates and returns a DbException object of the specified type.
		/// </summary>
		/// <param name="message">The string message to use in initializing the Exception.</param>
		/// <param name="innerException">The exception to use as an innerException.</param>
		/// <returns>Returns a ProviderException.</returns>
		protected override DbException CreateDbException(string message, Exception innerException)
		{
			// Every adapter error is created with code 500, whatever the message or inner
			// exception.
			return ExceptionFactory.Create(500, message, innerException);
		}

		/// <summary>
		/// The first command that has a connection wins, in the order select, insert, update,
		/// delete. Returns null if none has one.
		/// </summary>
		protected override ConnectionBase GetConnection()
		{
			if(selectCommand != null && selectCommand.Connection != null)
				return selectCommand.Connection;
			if(insertCommand != null && insertCommand.Connection != null)
				return insertCommand.Connection;
			if(updateCommand != null && updateCommand.Connection != null)
				return updateCommand.Connection;
			if(deleteCommand != null && deleteCommand.Connection != null)
				return deleteCommand.Connection;
			return null;
		}

		/// <summary>
		/// Describes the APPINFO of the Provider.
		/// </summary>
		[
			System.ComponentModel.Editor(typeof(AboutSharePointConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor)),
			ParenthesizePropertyName(true),
			DefaultValue("CData ADO.NET Provider for SharePoint 2021 - www.dataprovider.example"),
			Description("Information about the component. Click to visit the product web page.")
		]
		public string About
		{
			get
			{
				// The getter returns a fixed text that differs from DefaultValue, so the grid
				// shows the property as changed.
				return "CData ADO.NET Provider for SharePoint 2021 [Build 8091]";
			}
		    // Writes are discarded, so a designer that restores this property has no effect.
		    set
		    {
		    }
		}
	}
}

/*
 * Moves rows between a DataTable and the data source through four commands (select, insert, update
 * and delete). Each command has its own field and is exposed twice: as a typed property and as the
 * IDbDataAdapter member that casts to and from IDbCommand. Row events go through the component's
 * Events list, keyed by two static objects. GetConnection takes the connection of the first
 * command that has one.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data.Common;
using System.Data;

namespace System.Data.CData.MicrosoftProject {
  /// <summary>
  /// Both event-args classes pass every argument unchanged to their base constructors; the
  /// adapter's create hooks return them.
  /// </summary>
  internal sealed class TemplateRowUpdatingEventArgs : RowUpdatingEventArgs {
  	public TemplateRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {
    }
  }
  internal sealed class TemplateRowUpdatedEventArgs : RowUpdatedEventArgs {
    public TemplateRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {
    }
  }

  [Designer("System.Data.CData.MicrosoftProject.MicrosoftProjectDataAdapterDesigner, System.Data.CData.MicrosoftProject.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
	[ToolboxItem("System.Data.CData.MicrosoftProject.MicrosoftProjectDataAdapterToolboxItem, System.Data.CData.MicrosoftProject.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
	public class MicrosoftProjectDataAdapter : cos210O.oe, IDbDataAdapter {
    /// <summary>
    /// Keys into the inherited Events list. Their identity, not their value, tells the two handler
    /// kinds apart; one pair of keys serves all adapters, while the handlers are stored per
    /// instance.
    /// </summary>
    private static readonly object EventRowUpdated = new object();
    private static readonly object EventRowUpdating = new object();

    private MicrosoftProjectCommand selectCommand;
		private MicrosoftProjectCommand insertCommand;
		private MicrosoftProjectCommand updateCommand;
		private MicrosoftProjectCommand deleteCommand;

		[ParenthesizePropertyName(true)]
    [DefaultValue("CData ADO.NET Provider for Microsoft Project 2021 - www.provider.example")]
    [Editor(typeof(System.Data.CData.MicrosoftProject.AboutMicrosoftProjectConnectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Information about the component. Click to visit the product web page.")]
    public string About {
			// The getter always returns this fixed text, and the empty setter drops any assigned
			// value.
			get { return "CData ADO.NET Provider for Microsoft Project 2021 [Build 8091]"; }
			set {}
		}

		public MicrosoftProjectDataAdapter(): base() {
    }

    public MicrosoftProjectDataAdapter(MicrosoftProjectCommand command) {
      selectCommand = command;
    }

    /// <summary>
    /// The new select command gets the given connection; the insert, update and delete commands
    /// stay null.
    /// </summary>
    public MicrosoftProjectDataAdapter(string commandText, MicrosoftProjectConnection connection) {
      selectCommand = new MicrosoftProjectCommand(commandText, connection);
    }

		/// <summary>
		/// Builds a new connection from the string for the select command only.
		/// </summary>
		public MicrosoftProjectDataAdapter(string commandText, string connectionString) {
      selectCommand = new MicrosoftProjectCommand(commandText, new MicrosoftProjectConnection(connectionString));
    }

    public override int UpdateBatchSize {
      get { return base.m(); }
			set { base.Q(value); }
		}
    public MicrosoftProjectCommand SelectCommand {
      get { return selectCommand; }
      set { selectCommand = value; }
    }

    IDbCommand IDbDataAdapter.SelectCommand {
      get { return (IDbCommand)selectCommand; }
      // The cast makes an IDbCommand of another type throw InvalidCastException; null passes and
      // clears the command. The other three explicit members behave the same way.
      set { selectCommand = (MicrosoftProjectCommand)value; }
    }

    public MicrosoftProjectCommand InsertCommand {
      get { return insertCommand; }
      set { insertCommand = value; }
    }
		IDbCommand IDbDataAdapter.InsertCommand {
			get { return (IDbCommand)insertCommand; }
			set { insertCommand = (MicrosoftProjectCommand)value; }
		}

		public MicrosoftProjectCommand UpdateCommand {
      get { return updateCommand; }
      set { updateCommand = value; }
    }
    IDbCommand IDbDataAdapter.UpdateCommand {
      get { return (IDbCommand)updateCommand; }
      set { updateCommand = (MicrosoftProjectCommand)value; }
    }

		public MicrosoftProjectCommand DeleteCommand {
			get { return deleteCommand; }
			set { deleteCommand = value; }
		}
		IDbCommand IDbDataAdapter.DeleteCommand {
			get { return (IDbCommand)deleteCommand; }
			set { deleteCommand = (MicrosoftProjectCommand)value; }
		}

		public int Update(DataTable dataTable) {
			return base.Update(dataTable);
		}

		protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
      return new TemplateRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
      return new TemplateRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }

    protected override void OnRowUpdating(RowUpdatingEventArgs value) {
      // Handlers are looked up under the same key the RowUpdating accessors use; with none
      // registered, or with null arguments, nothing runs.
      RowUpdatingEventHandler handler = (RowUpdatingEventHandler)this.Events[EventRowUpdating];
      if ((null != handler) && (null != value)) {
        handler(this, value);
      }
    }

    protected override void OnRowUpdated(RowUpdatedEventArgs value) {
      RowUpdatedEventHandler handler = (RowUpdatedEventHandler)this.Events[EventRowUpdated];
      if ((null != handler) && (null != value)) {
        handler(this, value);
      }
    }

    protected override DbException CreateDbException(string message, Exception innerException) {
      return cos210O.ErrorFactory.D(500, message, innerException);
    }

		/// <summary>
		/// Example: if the select command has no connection, the insert command is null and the
		/// update command has connection C, the result is C. If no command has a connection, the
		/// result is null.
		/// </summary>
		protected override cos210O.oq GetConnection() {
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

    public event RowUpdatingEventHandler RowUpdating {
      // Add and remove go through Events, so handlers land under the key that OnRowUpdating reads.
      add { Events.AddHandler(EventRowUpdating, value); }
      remove { Events.RemoveHandler(EventRowUpdating, value); }
    }

    public event RowUpdatedEventHandler RowUpdated {
      add { Events.AddHandler(EventRowUpdated, value); }
      remove { Events.RemoveHandler(EventRowUpdated, value); }
    }

  }
}

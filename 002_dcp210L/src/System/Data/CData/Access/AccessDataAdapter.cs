/*
 * Implements a data adapter that holds four AccessCommand slots for select, insert, update and
 * delete. Each slot is exposed through a typed property and through an explicit IDbDataAdapter
 * property, and both views share one field. Work is delegated to DataAdapterBase; this class
 * supplies the overrides that build row event arguments, raise RowUpdating and RowUpdated from the
 * inherited Events list, wrap errors, and pick a connection from whichever command has one.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data.CData.Access;
using dcp210L;

namespace System.Data.CData.Access {
  /// <summary>
  /// Sealed subclasses that only forward to the base constructors; CreateRowUpdatingEvent and
  /// CreateRowUpdatedEvent return them, so handlers receive these types behind the standard
  /// argument types.
  /// </summary>
  internal sealed class TemplateRowUpdatingEventArgs : System.Data.Common.RowUpdatingEventArgs {
    public TemplateRowUpdatingEventArgs(System.Data.DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : 
      base(row, command, statementType, tableMapping) {
    }
  }
  internal sealed class TemplateRowUpdatedEventArgs : System.Data.Common.RowUpdatedEventArgs {
    public TemplateRowUpdatedEventArgs(System.Data.DataRow row, System.Data.IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : 
      base(row, command, statementType, tableMapping) {
    }
  }
  /// <include file='AccessDataAdapter.xml' path='docs/class[@name="AccessDataAdapter"]/*'/>
  [
  ToolboxItem("System.Data.CData.Access.AccessDataAdapterToolboxItem, System.Data.CData.Access.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076"),
  Designer("System.Data.CData.Access.AccessDataAdapterDesigner, System.Data.CData.Access.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")
  ]
  public class AccessDataAdapter : DataAdapterBase, IDbDataAdapter, IDataAdapter {
    /// <summary>
    /// Both objects serve only as keys: the RowUpdating and RowUpdated accessors store handlers
    /// under them in the inherited Events list. One static instance per event is shared by every
    /// adapter, and an adapter with no subscribers holds no delegates.
    /// </summary>
    private static readonly object EventRowUpdated = new object();
    private static readonly object EventRowUpdating = new object();

    /// <summary>
    /// Each slot stays null until it is set by a constructor or property. GetConnection scans the
    /// slots in this order: select, insert, update, delete.
    /// </summary>
    private AccessCommand selectCommand;
    private AccessCommand insertCommand;
    private AccessCommand updateCommand;
    private AccessCommand deleteCommand;

    /// <include file='AccessDataAdapter.xml' path='docs/property[@name="AccessDataAdapter.About"]/*'/>
    [
    System.ComponentModel.Editor(typeof(AboutAccessConnectionTypeEditor), typeof(UITypeEditor)),
    ParenthesizePropertyName(true),
    DefaultValue("CData ADO.NET Provider for Access 2021 - www.vendor.example"),
    Description("Information about the component. Click to visit the product web page.")
    ]
    public string About {
      get {
          // The getter always returns the same fixed text, whatever was assigned.
          return "CData ADO.NET Provider for Access 2021 [Build 8091]";
      }
      // The setter discards its value, so About stays read-only in effect while designers can
      // still show it as an editable row.
      set {
      }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.AccessDataAdapter"]/*'/>
    public AccessDataAdapter() {
    }
    
    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.AccessDataAdapter(AccessCommand)"]/*'/>
    public AccessDataAdapter(AccessCommand command) {
      // Only the select slot is filled; the insert, update and delete commands stay null until
      // assigned.
      this.selectCommand = command;
    }
    
    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.AccessDataAdapter(String,AccessConnection)"]/*'/>
    public AccessDataAdapter(System.String commandText, AccessConnection connection) {
      this.selectCommand = new AccessCommand(commandText, connection);
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.AccessDataAdapter(string,string)"]/*' />
    public AccessDataAdapter(System.String commandText, System.String connectionString) {
      // A new connection is built from the string and is reachable only through the select
      // command, so GetConnection finds it there.
      this.selectCommand = new AccessCommand(commandText, new AccessConnection(connectionString));
    }

    /// <include file='AccessDataAdapter.xml' path='docs/property[@name="AccessDataAdapter.UpdateBatchSize"]/*'/>
    public override int UpdateBatchSize { 
      get {
        // The batch size is stored and validated by the base class; this property adds nothing but
        // the override.
        return base.GetUpdateBatchSize();
      }
      set {
        base.SetUpdateBatchSize(value);
      }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/property[@name="AccessDataAdapter.SelectCommand"]/*'/>
    public AccessCommand SelectCommand {
      get {
        return this.selectCommand;
      }
      set {
        this.selectCommand = value;
      }
    }
    /// <summary>
    /// The explicit interface members read and write the same fields as the typed properties, so a
    /// command set through either view is seen by both.
    /// </summary>
    IDbCommand IDbDataAdapter.SelectCommand {
      get {
        return this.selectCommand;
      }
      set {
        // The cast throws InvalidCastException for any IDbCommand that is not an AccessCommand; a
        // null value passes the cast and clears the slot.
        this.selectCommand = (AccessCommand)value;
      }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/property[@name="AccessDataAdapter.InsertCommand"]/*'/>
    public AccessCommand InsertCommand {
      get {
        return this.insertCommand;
      }
      set {
        this.insertCommand = value;
      }
    }
    IDbCommand IDbDataAdapter.InsertCommand {
      get {
        return this.insertCommand;
      }
      set {
        this.insertCommand = (AccessCommand)value;
      }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/property[@name="AccessDataAdapter.UpdateCommand"]/*'/>
    public AccessCommand UpdateCommand {
      get {
        return this.updateCommand;
      }
      set {
        this.updateCommand = value;
      }
    }
    IDbCommand IDbDataAdapter.UpdateCommand {
      get {
        return this.updateCommand;
      }
      set {
        this.updateCommand = (AccessCommand)value;
      }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/property[@name="AccessDataAdapter.DeleteCommand"]/*'/>
    public AccessCommand DeleteCommand {
      get {
        return this.deleteCommand;
      }
      set {
        this.deleteCommand = value;
      }
    }
    IDbCommand IDbDataAdapter.DeleteCommand {
      get {
        return this.deleteCommand;
      }
      set {
        this.deleteCommand = (AccessCommand)value;
      }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.Update(System.Data.DataTable)"]/*'/>
    public new int Update(DataTable dataTable) {
      // Hides the base member with the same signature and calls straight through to it, so the
      // behaviour is the base Update for a single table.
      return base.Update(dataTable);
    }
    
    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.CreateRowUpdatedEvent(DataRow,IDbCommand,StatementType,DataTableMapping)"]/*'/>
    protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
      // The row, command, statement type and mapping are passed to the event arguments unchanged.
      return new TemplateRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.CreateRowUpdatingEvent(DataRow,IDbCommand,StatementType,DataTableMapping)"]/*'/>
    protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) {
      return new TemplateRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.OnRowUpdating(RowUpdatingEventArgs)"]/*'/>
    protected override void OnRowUpdating(RowUpdatingEventArgs value) {
      // Looks up the combined handler for this event; if nobody subscribed, the lookup is null and
      // nothing is raised. A null args value is skipped in the same way.
      RowUpdatingEventHandler handler = (RowUpdatingEventHandler)Events[EventRowUpdating];
      if ((null != handler) && (null != value))
        handler(this, value);
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.OnRowUpdated(RowUpdatedEventArgs)"]/*'/>
    protected override void OnRowUpdated(RowUpdatedEventArgs value) {
      // Mirrors OnRowUpdating with the RowUpdated key; each subscribed handler runs in the order
      // it was added.
      RowUpdatedEventHandler handler = (RowUpdatedEventHandler)Events[EventRowUpdated];
      if ((null != handler) && (null != value))
        handler(this, value);
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.CreateDbException(string,Exception)"]/*'/>
    protected override System.Data.Common.DbException CreateDbException(string message, global::System.Exception innerException) {
      // Every error wrapped here carries the same fixed code 500, together with the message and
      // inner exception, as built by ExceptionFactory.
      return ExceptionFactory.CreateException(500, message, innerException);
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="AccessDataAdapter.GetConnection"]/*'/>
    protected override dcp210L.ConnectionBase GetConnection() {
      // The first command that has a connection wins, checked in the order select, insert, update,
      // delete. For example, with no select command and an update command on connection A, A is
      // returned. With no connection on any slot the result is null.
      if ((this.selectCommand != null) && (this.selectCommand.Connection != null)) {
        return (AccessConnection)this.selectCommand.Connection;
      } else if ((this.insertCommand != null) && (this.insertCommand.Connection != null)) {
        return (AccessConnection)this.insertCommand.Connection;
      } else if ((this.updateCommand != null) && (this.updateCommand.Connection != null)) {
        return (AccessConnection)this.updateCommand.Connection;
      } else if ((this.deleteCommand != null) && (this.deleteCommand.Connection != null)) {
        return (AccessConnection)this.deleteCommand.Connection;
      } else {
        return null;
      }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/event[@name="AccessDataAdapter.RowUpdating"]/*'/>
    public event RowUpdatingEventHandler RowUpdating {
      // Handlers are added to the shared Events list under EventRowUpdating, where OnRowUpdating
      // later finds them; removal takes out one matching delegate.
      add { Events.AddHandler(EventRowUpdating, value); }
      remove { Events.RemoveHandler(EventRowUpdating, value); }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/event[@name="AccessDataAdapter.RowUpdated"]/*'/>
    public event RowUpdatedEventHandler RowUpdated {
      add { Events.AddHandler(EventRowUpdated, value); }
      remove { Events.RemoveHandler(EventRowUpdated, value); }
    } 
  }
}

/*
 * Adapts the provider's commands to the ADO.NET data-adapter contract. Four ODataCommand slots
 * (select, insert, update, delete) are each exposed twice, typed and through IDbDataAdapter,
 * sharing one backing field per slot. Update, batch size and the row-event argument, exception and
 * connection hooks are wired to the inherited base class. Row-update handlers live in the
 * component Events list under two static keys and are raised by the OnRowUpdating and OnRowUpdated
 * overrides; the constructors fill only the select slot.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using rds210v;

namespace System.Data.CData.OData {

  internal sealed class TemplateRowUpdatingEventArgs : Data.Common.RowUpdatingEventArgs {
    public TemplateRowUpdatingEventArgs(DataRow row, IDbCommand command, Data.StatementType statementType,
      Data.Common.DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {
      return;
    }
  }

  internal sealed class TemplateRowUpdatedEventArgs : Data.Common.RowUpdatedEventArgs {
    public TemplateRowUpdatedEventArgs(DataRow row, IDbCommand command, Data.StatementType statementType,
      Data.Common.DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {
      return;
    }
  }

  /** {@inheritDoc} */
  [ToolboxItem("System.Data.CData.OData.ODataDataAdapterToolboxItem, System.Data.CData.OData.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  [ComponentModel.Designer("System.Data.CData.OData.ODataDataAdapterDesigner, System.Data.CData.OData.Designer, Version=21.0.0.40, Culture=neutral, PublicKeyToken=f57f3fbecba6b076")]
  public class ODataDataAdapter : rds210v.cc, IDbDataAdapter, IDataAdapter {
    /// <summary>
    /// Static identity keys into the Events list; AddHandler, RemoveHandler and the On methods must
    /// use the same object for a handler to be found.
    /// </summary>
    private static readonly object EventRowUpdated  = new object();
    private static readonly object EventRowUpdating = new object();
    private ODataCommand selectCommand;
    private ODataCommand insertCommand;
    private ODataCommand updateCommand;
    private ODataCommand deleteCommand;




    [ComponentModel.DefaultValue("CData ADO.NET Provider for OData 2021 - www.provider.example")]
    [ComponentModel.ParenthesizePropertyName(true)]
    [ComponentModel.Editor(typeof(AboutODataConnectionTypeEditor), typeof(Drawing.Design.UITypeEditor))]
    [ComponentModel.Description("Information about the component. Click to visit the product web page.")]
    public string About {
      // The setter ignores assignment and the getter always returns this fixed text, so the grid
      // can open the About editor without changing any state.
      get { return "CData ADO.NET Provider for OData 2021 [Build 8091]"; }
      set { }
    }

    /** {@inheritDoc} */
    public ODataDataAdapter() : base() {
      return;
    }
    /** {@inheritDoc} */
    public ODataDataAdapter(ODataCommand command) {
      this.selectCommand = command;
      return;
    }
    /** {@inheritDoc} */
    public ODataDataAdapter(String commandText, ODataConnection connection) {
      // The given connection is shared by reference; this class neither opens nor disposes it.
      this.selectCommand = new ODataCommand(commandText, connection);
      return;
    }
    /** {@inheritDoc} */
    public ODataDataAdapter(String commandText, String connectionString) {
      // The new connection is built from the string only; nothing in this class opens or disposes
      // it.
      this.selectCommand = new ODataCommand(commandText, new ODataConnection(connectionString));
      return;
    }




    /** {@inheritDoc} */
    public override int UpdateBatchSize {
      get {
        // Both accessors forward to inherited Core methods; no range check on the value happens
        // here.
        return GetUpdateBatchSizeCore();
      }
      set {
        SetUpdateBatchSizeCore(value);
        return;
      }
    }

    /** {@inheritDoc} */
    public ODataCommand SelectCommand {
      get {
        return this.selectCommand;
      }
      set {
        this.selectCommand = value;
        return;
      }
    }
    /** {@inheritDoc} */
    IDbCommand IDbDataAdapter.SelectCommand {
      get {
        return this.selectCommand;
      }
      set {
        // A non-ODataCommand argument throws InvalidCastException here, while null passes the cast
        // and clears the slot; the other three interface setters behave the same.
        this.selectCommand = (ODataCommand)value;
        return;
      }
    }
    /** {@inheritDoc} */
    public ODataCommand InsertCommand {
      get {
        return this.insertCommand;
      }
      set {
        this.insertCommand = value;
        return;
      }
    }
    /** {@inheritDoc} */
    IDbCommand IDbDataAdapter.InsertCommand {
      get {
        return this.insertCommand;
      }
      set {
        this.insertCommand = (ODataCommand)value;
        return;
      }
    }
    /** {@inheritDoc} */
    public ODataCommand UpdateCommand {
      get {
        return this.updateCommand;
      }
      set {
        this.updateCommand = value;
        return;
      }
    }
    /** {@inheritDoc} */
    IDbCommand IDbDataAdapter.UpdateCommand {
      get {
        return this.updateCommand;
      }
      set {
        this.updateCommand = (ODataCommand)value;
        return;
      }
    }
    /** {@inheritDoc} */
    public ODataCommand DeleteCommand {
      get {
        return this.deleteCommand;
      }
      set {
        this.deleteCommand = value;
        return;
      }
    }
    /** {@inheritDoc} */
    IDbCommand IDbDataAdapter.DeleteCommand {
      get {
        return this.deleteCommand;
      }
      set {
        this.deleteCommand = (ODataCommand)value;
        return;
      }
    }

    /** {@inheritDoc} */
    public new int Update(DataTable dataTable) {
      // Hides the inherited Update(DataTable) with a member that forwards to it unchanged.
      return base.Update(dataTable);
    }













    /** {@inheritDoc} */
    protected override Data.Common.RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command,
        Data.StatementType statementType, Data.Common.DataTableMapping tableMapping) {
      // Called by the base once per row; the Template subclass only passes its arguments to the
      // standard constructor, so handlers see the usual RowUpdated fields.
      return new TemplateRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
    }
    /** {@inheritDoc} */
    protected override Data.Common.RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command,
        Data.StatementType statementType, Data.Common.DataTableMapping tableMapping) {
      return new TemplateRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
    }

    /** {@inheritDoc} */
    protected override void OnRowUpdating(Data.Common.RowUpdatingEventArgs value) {
      // Events returns the combined delegate of every handler added under this key, or null when
      // there is none; only the RowUpdating event adds under it, so the cast holds.
      RowUpdatingEventHandler handler = (RowUpdatingEventHandler)Events[EventRowUpdating];
      // A null argument is skipped like a missing handler, so handlers never receive null.
      if ((handler != null) && (value != null)) {
        handler(this, value);
      }
      return;
    }
    /** {@inheritDoc} */
    protected override void OnRowUpdated(Data.Common.RowUpdatedEventArgs value) {
      // Same lookup as OnRowUpdating, under the RowUpdated key.
      RowUpdatedEventHandler handler = (RowUpdatedEventHandler)Events[EventRowUpdated];
      if ((handler != null) && (value != null)) {
        handler(this, value);
      }
      return;
    }








    /** <summary>
     *  Creates a new provider exception instance.
     *  </summary>
     *  <param name='message'> The message. </param>
     *  <param name='innerException'> The inner exception (if any). </param>
     *  <returns> The exception. </returns>
     */
    protected override Data.Common.DbException CreateDbException(String message, Exception innerException) {
      // Every exception built by the adapter gets the fixed code 500 together with the caller's
      // message and inner exception.
      return DbExceptionFactory.Create(500, message, innerException);
    }

    /** <summary>
     *  Gets the provider connection.
     *  </summary>
     *  <returns> The connection. </returns>
     */
    protected override rds210v.ce GetConnection() {
      // Slots are checked in select, insert, update, delete order and the first one holding a
      // connection wins; for example, with select null, insert without a connection and update on
      // connection C, C is returned. With none, null comes back.
      if ((selectCommand != null) && (selectCommand.Connection != null)) {
        return selectCommand.Connection;
      } else if ((insertCommand != null) && (insertCommand.Connection != null)) {
        return insertCommand.Connection;
      } else if ((updateCommand != null) && (updateCommand.Connection != null)) {
        return updateCommand.Connection;
      } else if ((deleteCommand != null) && (deleteCommand.Connection != null)) {
        return deleteCommand.Connection;
      } else {
        return null;
      }
    }

    /** {@inheritDoc} */
    public event RowUpdatingEventHandler RowUpdating {
      add {
        // Several subscriptions combine into one delegate in the Events list, and RemoveHandler
        // takes out the matching one.
        Events.AddHandler(EventRowUpdating, value);
      }
      remove {
        Events.RemoveHandler(EventRowUpdating, value);
      }
    }
    /** {@inheritDoc} */
    public event RowUpdatedEventHandler RowUpdated {
      add {
        Events.AddHandler(EventRowUpdated, value);
      }
      remove {
        Events.RemoveHandler(EventRowUpdated, value);
      }
    }
  }
}

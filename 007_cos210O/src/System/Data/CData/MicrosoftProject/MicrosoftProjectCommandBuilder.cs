/*
 * Builds insert, update and delete commands for the provider's data adapter. Identifiers are
 * quoted with configured open and close quotes, brackets by default, and escaped with backslashes.
 * Parameters are named "@p" plus their ordinal. Key columns come from a schema-only reader. The
 * getters narrow the base commands to provider types, and assigning DataAdapter attaches this
 * builder's row-updating handler to the new adapter and removes it from the old one.
 */
using System;
using System.Data;
using System.Data.Common;
using EvdeFen.Sql;

namespace System.Data.CData.MicrosoftProject {
	public class MicrosoftProjectCommandBuilder : DbCommandBuilder {

    public MicrosoftProjectCommandBuilder() :
		  base() {
      // Both quotes come from configuration, so QuotePrefix and QuoteSuffix may differ from the
      // brackets that QuoteIdentifier and UnquoteIdentifier escape and test for.
      this.QuotePrefix = global::EvdeFen.Sql.Util.GetConfigAsString(DbOptions.IdentifierOpenQuote, "[");
      this.QuoteSuffix = global::EvdeFen.Sql.Util.GetConfigAsString(DbOptions.IdentifierCloseQuote, "]");
    }
    public MicrosoftProjectCommandBuilder(MicrosoftProjectDataAdapter dataAdapter) : this() {
		  this.DataAdapter = dataAdapter;
    }

    // Derive command parameters
    //
    public static void DeriveParameters(MicrosoftProjectCommand command) {
				// A null command fails at once, before any connection is touched.
				if (command == null) {
				  throw new ArgumentNullException("command");
				}
				try {
    		  // Out-of-memory and stack-overflow errors from filling are not rethrown; they only
    		  // close the command's connection if it is open.
    		  command.FillDeriveParameters();
				} catch (System.OutOfMemoryException) {
				  if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open) {
				    // Reset the connection.
				    command.Connection.Close();
				  }
				} catch (System.StackOverflowException) {
				  if (command != null && command.Connection != null && command.Connection.State == ConnectionState.Open) {
				    // Reset the connection.
				    command.Connection.Close();
				  }
				}
    }

    // Apply information about command parameters
    //
    protected override void ApplyParameterInfo(DbParameter parameter, DataRow dataRow, StatementType statementType, bool whereClause) {
				// Leaves every parameter exactly as the base class created it.
				return;
    }

    // Quote identifiers
    //
    public override string QuoteIdentifier(string unquoted) {
		  // Backslashes are doubled first so the backslashes added before brackets are not doubled
		  // again; a]b becomes a\]b, then [a\]b] with the default quotes.
		  unquoted = unquoted.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
      string quoted = this.QuotePrefix + unquoted + this.QuoteSuffix;
      return quoted;
    }

    // Unquote identifiers
    //
    public override string UnquoteIdentifier(string quoted) {
      if (String.IsNullOrEmpty(quoted) ) {
        return quoted;
      }
      // Only a leading '[' triggers unquoting; the first and last characters are dropped, then
      // escapes are undone, so [a\]b] gives back a]b.
      if (quoted[0] == '[') {
			quoted = quoted.Substring(1, quoted.Length-2);
        quoted = quoted.Replace("\\[", "[").Replace("\\]", "]").Replace("\\\\", "\\");
      }
      return quoted;
    }

    // ADO.NET defined properties and methods
    //
    public new MicrosoftProjectDataAdapter DataAdapter {
      get { return (MicrosoftProjectDataAdapter)base.DataAdapter; }
      set { base.DataAdapter = value; }
    }

    public new MicrosoftProjectCommand GetDeleteCommand() {
      return (MicrosoftProjectCommand)base.GetDeleteCommand();
    }

    public new MicrosoftProjectCommand GetDeleteCommand(bool useColumnsForParameterNames) {
      return (MicrosoftProjectCommand)base.GetDeleteCommand(useColumnsForParameterNames);
    }

    public new MicrosoftProjectCommand GetInsertCommand() {
      return (MicrosoftProjectCommand)base.GetInsertCommand();
    }

    public new MicrosoftProjectCommand GetInsertCommand(bool useColumnsForParameterNames) {
      return (MicrosoftProjectCommand)base.GetInsertCommand(useColumnsForParameterNames);
    }

    // Return the parameter name given the ordinal position of the parameter in a parameter list
    // 
    protected override string GetParameterName(int ordinal) {
      // Ordinal 0 gives "@p0".
      return "@p" + ordinal;
    }

    // Return the parameter name given the parameter name
    // 
    protected override string GetParameterName(string name) {
			return "@" + name;
    }

    // Return the named parameter placeholder given the index of the parameter in a SQL statement
    // 
    protected override string GetParameterPlaceholder(int ordinal) {
      // Placeholders in the SQL text are the same named parameters, so statement text and
      // parameter collection match by name.
      return GetParameterName(ordinal);
    }

    protected override DataTable GetSchemaTable(DbCommand srcCommand) {
			// KeyInfo makes the schema mark key columns, and SchemaOnly returns no rows; the
			// reader is closed even if GetSchemaTable throws.
			IDataReader reader = srcCommand.ExecuteReader(CommandBehavior.KeyInfo|CommandBehavior.SchemaOnly);
      try {
    		return reader.GetSchemaTable();
		  } finally {
        reader.Close();
      }
    }

    public new MicrosoftProjectCommand GetUpdateCommand() {
      return (MicrosoftProjectCommand)base.GetUpdateCommand();
    }

    public new MicrosoftProjectCommand GetUpdateCommand(bool useColumnsForParameterNames) {
      return (MicrosoftProjectCommand)base.GetUpdateCommand(useColumnsForParameterNames);
    }

    protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
      // An adapter equal to the current one is unsubscribed; any other adapter is subscribed, as
      // when one is being assigned.
      if (adapter == base.DataAdapter) {
        ((MicrosoftProjectDataAdapter)adapter).RowUpdating -= new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
      }
      else {
        ((MicrosoftProjectDataAdapter)adapter).RowUpdating += new RowUpdatingEventHandler(this.OnRowUpdatingHandler);
      }
    }

    // Row Updating Event handler
    // 

    private void OnRowUpdatingHandler(object sender, RowUpdatingEventArgs e) {
		  // The base handler supplies the generated command to the update in progress.
		  this.RowUpdatingHandler(e);
    }


    // ADO.NET readonly properties
    //
    public override ConflictOption ConflictOption {
      get {
        // Fixed to OverwriteChanges, so generated update and delete commands match rows by key
        // rather than by all original values.
        return ConflictOption.OverwriteChanges;
      }
	  }

  }
}

/*
 * Runs stored procedure calls. It loads the procedure's parameter metadata on first use and, for
 * statements other than EXEC, works out which of those parameters the statement binds.
 * ValidateBindings renames query parameters to the procedure's parameter names and then binds
 * them, and PrepareForExecution rewrites the statement's parameter expressions to '@'-prefixed
 * names. Procedures named in ScriptProcedures skip data access entirely and run from a cached
 * ".rsb" entry.
 */
using System;
using System.Data;
using EvdeFen.Sql;
using StatementType = EvdeFen.Sql.StatementType;

namespace DevOpsConnector {
//
// NOTE: These classes should be visible only within the driver, 
//               it is not necessary to write comments for these classes
//
internal class StoredProcedureCommand:StatementBase {
	/// <summary>
	/// BoundParameters and BoundValues are filled together in LoadProcedureParameters, so the entry
	/// at index i in one belongs to the value at index i in the other. FindInputParameter and
	/// PrepareForExecution depend on that pairing.
	/// </summary>
	protected internal ParameterInfoList ProcedureParameters;
	protected internal ParameterInfoList BoundParameters;
	protected internal ItemList<SqlValueExpression> BoundValues;
	/// <summary>
	/// Set in a finally block, so the existence check in GetParameters runs at most once, even when
	/// it throws.
	/// </summary>
	private bool procedureChecked;
	/// <summary>
	/// -1 means not yet computed, 0 means a script procedure, and 1 means an ordinary procedure.
	/// </summary>
	private int procedureKind = -1;

	public StoredProcedureCommand() {
		procedureChecked = false;
	}

	public ParameterInfoList GetProcedureParameters() {
		if (ProcedureParameters == null) {
			LoadProcedureParameters();
		}
		return ProcedureParameters;
	}

	public ParameterInfoList GetTimeout() {
		if (BoundParameters == null) {
			LoadProcedureParameters();
		}
		return BoundParameters;
	}

	public ItemList<SqlValueExpression> GetBoundValues() {
		if (BoundValues == null) {
			LoadProcedureParameters();
		}
		return BoundValues;
	}

	/// <summary>
	/// Bindings are validated first so that parameter names are resolved before anything runs. An
	/// existing statement is reused only when a prepared result also exists; otherwise a new
	/// statement is built from the parser. A null result set is reported as a missing procedure,
	/// with the original statement text in the message.
	/// </summary>
	protected internal override IResultSet CreateResultSet() {
		ValidateBindings();
		IDataAccess dataAccess = GetDataAccess();
		if (0 == GetProcedureKind()) {
			return ExecuteScriptProcedure();
		}
		IResultSet resultSet;
		if (statement != null && preparedResult != null) {
			resultSet = dataAccess.ExecuteQuery(statement, parameters, GetExecutionMode());
		} else {
			SQLQuery query = new SQLQuery(parser, GetResultType(), null, null);
			statement = CreateStatement2(dataAccess, query);
			if (statement is DataStatement2) {
				((DataStatement2)statement).T(this);
			}
			resultSet = dataAccess.ExecuteQuery(statement, parameters, GetExecutionMode());
		}
		if (resultSet == null) {
			throw MessageFormatter.I("ExecuteException", "The \"{0}\" Stored Procedure is not found.", new object[] { parser.GetOriginal() });
		}
		return resultSet;
	}

	protected internal override void InitializeParameters() {
		base.InitializeParameters();
		// Tracking needs provider support for the EXECUTE operation. Separately, a data source
		// configured as "readonly" rejects the call unless PS allows it.
		if (isTracking && !requestContext.XJ(ProviderFeature.X)) {
			throw MessageFormatter.I("SpStatement", "The provider does not allow the \"{0}\" operation.", new object[] { "EXECUTE" });
		}
		if (requestContext.Vf("readonly", false) && !requestContext.PS()) {
			throw MessageFormatter.I("ExecuteException", "The read-only data source supports only SELECT queries.", new object[0]);
		}
	}

	protected internal override void PrepareForExecution() {
		GetParameters();
		SqlStatement sqlStatement = parser.GetStatement();
		if (sqlStatement is SqlCallSPStatement) {
			ParameterInfoList boundParameters = GetTimeout();
			ItemList<SqlValueExpression> boundValues = GetBoundValues();
			SqlCollection<SqlValueExpression> parameterList = parser.GetStatement().GetParameterList();
			for (int i = 0; i < parameterList.Size(); i++) {
				SqlValueExpression value = parameterList.Get(i);
				int index = boundValues.IndexOf(value);
				if (index > -1) {
					string name = boundParameters.ParameterName(index);
					if (name.StartsWith("@")) {
						parameterList.Set(i, value.Clone(name));
					} else {
						parameterList.Set(i, value.Clone("@" + name));
					}
				}
			}
		}
	}

	public override int GetFetchSize() {
		// Script procedures return no rows from data access, so their fetch size is 0.
		if (0 == GetProcedureKind()) {
			return 0;
		}
		return base.GetFetchSize();
	}

	/// <summary>
	/// Runs only when the ValidateStoredProcedureParameters setting is true and no parameter
	/// metadata has been loaded yet. A lookup that throws is treated the same as a missing
	/// descriptor and raises the "does not exist" error.
	/// </summary>
	protected internal void GetParameters() {
		if (procedureChecked) {
			return;
		}
		try {
			if (requestContext.Vf("ValidateStoredProcedureParameters", false)) {
				if (ProcedureParameters == null || ProcedureParameters.y() <= 0) {
					SqlTable table = GetProcedureTable();
					ProcedureDescriptor descriptor = null;

					try {
						descriptor = requestContext.S(table.GetCatalog(), table.GetSchema(), table.GetName(), true);
					} catch (Exception) {
					}
					if (descriptor == null || descriptor.y() == 0) {
						throw MessageFormatter.I("ExecuteException", "The procedure '{0}' does not exist.", new object[] { table.GetName() });
					}
				}
			}
		} finally {
			procedureChecked = true;
		}
	}

	/// <summary>
	/// With a callable, the table comes from the parsed statement. Otherwise the original text is
	/// tokenized, and if that throws, the whole original text becomes the table name. The result is
	/// rebuilt from only the catalog, schema and name.
	/// </summary>
	protected internal virtual SqlTable GetProcedureTable() {
		if (parser.GetCallable() != null) {
			return parser.GetStatement().GetTable();
		}
		SqlTable table;
		try {
			table = ReservedNames.S(new SqlTokenizer(parser.GetOriginal()));
		} catch (Exception) {
			table = new SqlTable(parser.GetOriginal());
		}
		return new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName());
	}

	/// <summary>
	/// A null entry in parameters fails with its index. Names starting with "?" are resolved
	/// against the bound parameters using offset 1, and other names against the bound values using
	/// offset 0. A match renames the query parameter to the procedure's parameter name.
	/// </summary>
	protected internal virtual void ValidateBindings() {
		SqlStatement sqlStatement = parser.GetStatement();
		bool validate = requestContext.Vf("ValidateStoredProcedureParameters", false);
		if (parameters != null) {
			for (int i = 0; i < parameters.Size(); i++) {
				QueryParameter parameter = parameters.Get(i);
				if (parameter == null) {
					throw MessageFormatter.I("ExecuteException", "Unable to bind the parameter: {0}.", new object[] { i });
				}
				EvdeFen.Sql.SpParameterInfo info = null;
				string name = parameter.GetName();
				if (name != null && name.StartsWith("?")) {
					info = FindBoundParameter(name, 1);
				} else {
					if (sqlStatement != null) {
						info = FindInputParameter(name, 0);
					}
				}
				if (info != null) {
					parameter.SetName(info.GetParameterName());
				}
				if (validate) {
					name = parameter.GetName();
					if (name != null) {
						// Anything from "#" onward is cut off before the check. For example,
						// "@qty#2" becomes "@qty" and is then looked up with offset 1 because it
						// starts with "@".
						int hashIndex = name.IndexOf("#");
						if (hashIndex > -1) {
							name = name.Substring(0, hashIndex);
						}
						int offset = 0;
						if (name.StartsWith("@")) {
							offset = 1;
						}
						if (FindParameter(name, offset) == null) {
							throw MessageFormatter.I("ExecuteException", "The parameter '{0}' does not exist.", new object[] { name });
						}
					}
				}
			}
			if (parser.GetStatement() != null) {
				BindParameters(parser, parameters, requestContext.pV());
			}
		}
	}

	/// <summary>
	/// Calls GetProcedureParameters on each pass, so the first call may trigger loading. During
	/// LoadProcedureParameters the list is already set, so this does not call back into the loader.
	/// </summary>
	protected internal EvdeFen.Sql.SpParameterInfo FindParameter(string name, int offset) {
		for (int i = 0; i < GetProcedureParameters().y(); i++) {
			EvdeFen.Sql.SpParameterInfo info = GetProcedureParameters().R(i);
			if (StringUtil.q(info.GetParameterName(), 0, name, offset)) {
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the bound parameter at the same position as the matching bound value. The bounds
	/// check guards against a position that has no bound parameter.
	/// </summary>
	protected internal EvdeFen.Sql.SpParameterInfo FindInputParameter(string name, int offset) {
		ItemList<SqlValueExpression> boundValues = GetBoundValues();
		for (int i = 0; i < boundValues.GetCount(); i++) {
			SqlValueExpression value = boundValues.ItemAt(i);
			if (StringUtil.q(value.GetParameterName(), 1, name, offset)) {
				ParameterInfoList boundParameters = GetTimeout();
				if (i < boundParameters.y()) {
					return boundParameters.R(i);
				}
			}
		}
		return null;
	}

	protected internal EvdeFen.Sql.SpParameterInfo FindBoundParameter(string name, int offset) {
		ParameterInfoList boundParameters = GetTimeout();
		for (int i = 0; i < boundParameters.y(); i++) {
			EvdeFen.Sql.SpParameterInfo info = boundParameters.R(i);
			if (StringUtil.q(info.GetParameterName(), 0, name, offset)) {
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Computed once. The kind becomes 0 only when the table name matches an entry in
	/// ScriptProcedures under StringUtil.yr; every other case stays 1.
	/// </summary>
	private int GetProcedureKind() {
		if (-1 == procedureKind) {
			procedureKind = 1;
			SqlTable table = GetProcedureTable();
			if (table != null) {
				foreach (string name in ScriptProcedures) {
					if (StringUtil.yr(name, table.GetName())) {
						procedureKind = 0;
					}
				}
			}
		}
		return procedureKind;
	}

	private IResultSet ExecuteScriptProcedure() {
		SqlTable table = GetProcedureTable();
		CacheSession session = new CacheSession(requestContext, null);
		// The cache entry is named after the procedure plus ".rsb". If it is missing, the call
		// fails as a missing procedure.
		CacheEntry entry = session.X(table.GetName() + ".rsb", CacheSession.bff);
		if (entry == null) {
			throw MessageFormatter.I("ExecuteException", "The procedure '{0}' does not exist.", new object[] { table.GetName() });
		}
		ObjectDictionary inputs = new ObjectDictionary();
		if (parameters != null) {
			int count = parameters.Size();
			for (int i = 0; i < count; i++) {
				QueryParameter parameter = parameters.Get(i);
				// Inputs are keyed by the lower-cased parameter name, and each value is passed as
				// a string.
				inputs.G(parameter.GetName().ToLower(), parameter.GetValueAsString());
			}
		}
		RowCollection rows = new RowCollection();
		IRequestContext context = session.k(global::ConnectionSettings2.X(table.GetName(), inputs), rows);
		session.E(context, entry);
		// The returned result set is built with no columns and an empty list, not from rows.
		IResultSet resultSet = new ResultSetBuilder(requestContext, null).E(new EvdeFen.Sql.ColumnInfo[0], new ValueList<ChangeList>()).n();
		return resultSet;
	}

	/// <summary>
	/// Runs the existence check in GetParameters first, then loads the metadata, wrapping any
	/// failure in DataAccessException. EXEC statements, or a missing parser or statement, bind
	/// every procedure parameter and no values.
	/// </summary>
	protected internal virtual void LoadProcedureParameters() {
		GetParameters();
		if (ProcedureParameters == null) {
			SqlTable table = GetProcedureTable();
			try {
				string catalog = table.GetCatalog();
				string schema = table.GetSchema();
				string name = table.GetName();
				ProcedureParameters = requestContext.I(catalog, schema, name);
			} catch (Exception ex) {
				throw new DataAccessException("StoredProcedureStatement", ErrorFormatter.y(ex), ex);
			}
			// Go through the statement parameters
			if (parser != null && parser.GetStatement() != null && parser.GetStatementType() != StatementType.EXEC) {
				int count = ProcedureParameters.y();
				SqlCollection<SqlValueExpression> parameterList = parser.GetStatement().GetParameterList();
				BoundParameters = new ParameterInfoList();
				BoundValues = new ItemList<SqlValueExpression>(count);
				bool positional = false;
				// Binding is positional when the call lists no parameters or contains any
				// anonymous parameter. Otherwise each parameter is matched by name.
				if (parameterList.Count == 0) {
					positional = true;
				} else {
					for (int i = 0; i < parameterList.Count; i++) {
						SqlValueExpression value = parameterList.Get(i);
						if (value.IsAnonymousParameter()) {
							positional = true;
							break;
						}
					}
				}
				if (positional) {
					for (int i = 0; i < count; i++) {
						// If the call supplies fewer values than the procedure declares, each
						// remaining parameter is checked. For example, with 3 declared parameters
						// and 2 supplied, parameter 3 fails the call only if it is required and
						// has no "default" extra info.
						if (parameterList == null || i >= parameterList.Size()) {
							// If the parameter is required but has no default value, we can throw here
							EvdeFen.Sql.SpParameterInfo info = ProcedureParameters.R(i);
							if (info.GetIsRequired() && info.GetExtraInfo("default") == null) {
								throw MessageFormatter.I("ExecuteException", "The number of parameters specified does not match the number of required parameters to execute this procedure.", new object[] { });
							}
						} else {
							SqlValueExpression value = parameterList.Get(i);
							if (value != null && value.IsParameter()) {
								EvdeFen.Sql.SpParameterInfo info = ProcedureParameters.R(i);
								// Only parameter types 1, 2 and 4 are bound; parameters of other
								// types, and values that are not parameter expressions, add
								// nothing.
								switch (info.GetParamType()) {
									case 1:
									case 2:
									case 4:
										BoundParameters.h(info);
										BoundValues.Add(value);
										break;
								}
							}
						}
					}
				} else {
					for (int i = 0; i < parameterList.Count; i++) {
						SqlValueExpression value = parameterList.Get(i);
						if (value != null && value.IsParameter()) {
							// In named mode, a parameter name the procedure does not declare stops
							// the call with a bind error.
							EvdeFen.Sql.SpParameterInfo info = FindParameter(value.GetParameterName(), 1);
							if (info == null) {
								throw MessageFormatter.I("ExecuteException", "Unable to bind the parameter: {0}.", new object[] { value.GetParameterName() });
							}
							switch (info.GetParamType()) {
								case 1:
								case 2:
								case 4:
									BoundParameters.h(info);
									BoundValues.Add(value);
									break;
							}
						}
					}
				}
			} else {
				BoundParameters = ProcedureParameters;
				BoundValues = new ItemList<SqlValueExpression>();
			}
		}
	}
	/// <summary>
	/// Procedures with these names run through ExecuteScriptProcedure instead of the data access
	/// layer.
	/// </summary>
	private static string[] ScriptProcedures = {"sys_installtriallicense", "sys_activatelicense"};
}
}

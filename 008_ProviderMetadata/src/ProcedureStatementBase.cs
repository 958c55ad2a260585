/*
 * Runs stored-procedure calls and maps their parameters to the procedure's declared ones. Metadata
 * loads lazily. Each getter calls EnsureLoaded, which runs EnsureValidated once and fetches
 * ProcedureInfo from the catalog, schema and name given by GetProcedureTable. It then matches the
 * statement's parameter expressions against ProcedureInfo, filling BoundParameters and
 * ParameterExpressions as parallel lists. ExecuteProcedure binds and renames the query parameters
 * before running. Names listed in LicenseProcedures run locally from a ".rsb" script instead of
 * through the data access.
 */
using System;

namespace ProviderMetadata {
	internal class ProcedureStatementBase : CommandBase {
		/// <summary>
		/// Parameter list as returned by X.O; null until EnsureLoaded runs.
		/// </summary>
		protected internal ParameterInfoList ProcedureInfo;

		/// <summary>
		/// Matched subset of ProcedureInfo; entry i pairs with entry i of ParameterExpressions. For
		/// EXEC statements it is the same object as ProcedureInfo.
		/// </summary>
		protected internal ParameterInfoList BoundParameters;

		protected internal ExpressionList<EvdeFen.Sql.SqlValueExpression> ParameterExpressions;

		/// <summary>
		/// Set in a finally block, so the check runs at most once per instance even when it throws.
		/// </summary>
		private bool isValidated;

		/// <summary>
		/// -1 means not yet computed; 0 marks a local license procedure, 1 anything else.
		/// </summary>
		private int procedureKind = -1;

		private static string[] LicenseProcedures = new string[] { "sys_installtriallicense", "sys_activatelicense" };

		public ProcedureStatementBase() {
			isValidated = false;
		}

		public ParameterInfoList GetProcedureInfo() {
			if (ProcedureInfo == null) {
				EnsureLoaded();
			}
			return ProcedureInfo;
		}

		/// <summary>
		/// If loading leaves the field null, as the EXEC override does for this one, null is
		/// returned and loading is retried on the next call.
		/// </summary>
		public ParameterInfoList GetBoundParameters() {
			if (BoundParameters == null) {
				EnsureLoaded();
			}
			return BoundParameters;
		}

		public ExpressionList<EvdeFen.Sql.SqlValueExpression> GetParameterExpressions() {
			if (ParameterExpressions == null) {
				EnsureLoaded();
			}
			return ParameterExpressions;
		}

		protected internal override EvdeFen.Sql.IResultSet ExecuteProcedure() {
			// Binding runs before the kind check, so local procedures also receive the renamed
			// parameter names.
			BindParameters();
			if (0 == GetProcedureKind()) {
				return ExecuteLocalProcedure();
			}
			EvdeFen.Sql.IDataAccess access = D();
			EvdeFen.Sql.IResultSet result;
			// When U and azm are both set, the stored U is reused; otherwise a new one is built
			// from a SQLQuery over j and W() and kept in U for later calls.
			if (U != null && azm != null) {
				result = access.ExecuteQuery(U, k, V());
			}
			else {
				EvdeFen.Sql.SQLQuery query = new EvdeFen.Sql.SQLQuery(j, W(), null, null);
				U = Qe(access, query);
				if (U is DataStatement2) {
					((DataStatement2)((object)U)).m(this);
				}
				result = access.ExecuteQuery(U, k, V());
			}
			// A null result set is reported as the procedure not being found, quoting j's original
			// text.
			if (result == null) {
				string code = "ExecuteException";
				string message = "The \"{0}\" Stored Procedure is not found.";
				object[] args = new object[1];
				args[0] = j.GetOriginal();
				throw ProcedureException.c(code, message, args);
			}
			return result;
		}

		protected internal override void ValidateStatement() {
			base.ValidateStatement();
			if (azr && !X.pI(ProtocolIds.s)) {
				string code = "SpStatement";
				string message = "The provider does not allow the \"{0}\" operation.";
				object[] args = new object[1];
				args[0] = "EXECUTE";
				throw ProcedureException.c(code, message, args);
			}
			// The "readonly" setting defaults to false, so this rejection applies only when it is
			// turned on and X.YB() is false.
			if (X.du("readonly", false) && !X.YB()) {
				throw ProcedureException.c("ExecuteException", "The read-only data source supports only SELECT queries.", new object[0]);
			}
		}

		protected internal override void PrefixParameterNames() {
			EnsureValidated();
			EvdeFen.Sql.SqlStatement statement = j.GetStatement();
			if (!(statement is EvdeFen.Sql.SqlCallSPStatement)) {
				return;
			}
			ParameterInfoList bound = GetBoundParameters();
			ExpressionList<EvdeFen.Sql.SqlValueExpression> expressions = GetParameterExpressions();
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlValueExpression> parameterList = j.GetStatement().GetParameterList();
			for (int i = 0; i < parameterList.Size(); i++) {
				EvdeFen.Sql.SqlValueExpression expression = parameterList.Get(i);
				int index = expressions.IndexOf(expression);
				// Entries not found in ParameterExpressions keep their current name.
				if (index > -1) {
					string name = bound.Y(index);
					if (name.StartsWith("@")) {
						parameterList.Set(i, expression.Clone(name));
					}
					else {
						parameterList.Set(i, expression.Clone("@" + name));
					}
				}
			}
		}

		public override int GetUpdateCount() {
			int f;
			// Local license procedures report zero updates; all others defer to the base count.
			bool l = !(0 == GetProcedureKind());
			if (!l) {
				f = 0;
			}
			else {
				f = base.GetUpdateCount();
			}
			return f;
		}

		protected internal void EnsureValidated() {
			if (isValidated) {
				return;
			}
			try {
				// The existence check runs only when "ValidateStoredProcedureParameters" is on
				// (default false) and ProcedureInfo is null or its g() is not above zero.
				if (X.du("ValidateStoredProcedureParameters", false)) {
					if (ProcedureInfo == null || !(ProcedureInfo.g() > 0)) {
						EvdeFen.Sql.SqlTable table = GetProcedureTable();
						ProcedureList procedures = null;
						try {
							procedures = X.f(table.GetCatalog(), table.GetSchema(), table.GetName(), true);
						}
						catch (Exception) {
						}
						// An exception from X.f is swallowed above, so a failed lookup and an
						// empty result both end in "does not exist".
						if (procedures == null || procedures.g() == 0) {
							string code = "ExecuteException";
							string message = "The procedure '{0}' does not exist.";
							object[] args = new object[1];
							args[0] = table.GetName();
							throw ProcedureException.c(code, message, args);
						}
					}
				}
			}
			finally {
				isValidated = true;
			}
		}

		/// <summary>
		/// With a callable in j, the statement's table is used. Otherwise the original text is
		/// split into catalog, schema and name. If parsing throws, the whole original text becomes
		/// the table name.
		/// </summary>
		protected internal virtual EvdeFen.Sql.SqlTable GetProcedureTable() {
			if (j.GetCallable() != null) {
				return j.GetStatement().GetTable();
			}
			string[] parts = null;
			try {
				parts = SqlParameterParser.D(new EvdeFen.Sql.SqlTokenizer(j.GetOriginal()));
			}
			catch (Exception) {
				return new EvdeFen.Sql.SqlTable(j.GetOriginal());
			}
			// The parse result is indexed 0 to 2 outside the try, so it must hold at least three
			// entries.
			return new EvdeFen.Sql.SqlTable(parts[0], parts[1], parts[2]);
		}

		protected internal virtual void BindParameters() {
			EvdeFen.Sql.SqlStatement statement = j.GetStatement();
			if (k == null) {
				return;
			}
			bool validate = X.du("ValidateStoredProcedureParameters", false);
			// Each query parameter is renamed to the procedure's declared name when a match
			// exists: names starting with "?" are looked up in BoundParameters with offset 1, and
			// other names are matched against expression names.
			for (int i = 0; i < k.Size(); i++) {
				EvdeFen.Sql.QueryParameter parameter = k.Get(i);
				// A null entry aborts binding, quoting its index.
				if (parameter == null) {
					string code = "ExecuteException";
					string message = "Unable to bind the parameter: {0}.";
					object[] args = new object[1];
					args[0] = i;
					throw ProcedureException.c(code, message, args);
				}
				string name = parameter.GetName();
				EvdeFen.Sql.SpParameterInfo info;
				if (name != null && name.StartsWith("?")) {
					info = FindInfoByName(name, 1);
				}
				else if (statement != null) {
					info = FindBoundParameterInfo(name, 0);
				}
				else {
					info = null;
				}
				if (info != null) {
					parameter.SetName(info.GetParameterName());
				}
				// With validation on, anything from "#" onward is dropped before the existence
				// check, and offset 1 is used when the name starts with "@": "@id#2" is checked as
				// "@id" with offset 1.
				if (validate) {
					name = parameter.GetName();
					if (name != null) {
						int hashIndex = name.IndexOf("#");
						if (hashIndex > -1) {
							name = name.Substring(0, hashIndex);
						}
						int offset = 0;
						if (name.StartsWith("@")) {
							offset = 1;
						}
						if (FindParameterInfo(name, offset) == null) {
							string code = "ExecuteException";
							string message = "The parameter '{0}' does not exist.";
							object[] args = new object[1];
							args[0] = name;
							throw ProcedureException.c(code, message, args);
						}
					}
				}
			}
			if (j.GetStatement() != null) {
				O(j, k, X.Cd());
			}
		}

		/// <summary>
		/// Linear search of ProcedureInfo, loading it if needed, for the first name StringUtil.y
		/// accepts; null when none does.
		/// </summary>
		protected internal EvdeFen.Sql.SpParameterInfo FindParameterInfo(string name, int offset) {
			ParameterInfoList infos = GetProcedureInfo();
			for (int i = 0; i < infos.g(); i++) {
				EvdeFen.Sql.SpParameterInfo info = infos.c(i);
				if (StringUtil.y(info.GetParameterName(), 0, name, offset)) {
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on the expression's name and returns the bound parameter at the same position,
		/// relying on the two lists being parallel. A match past the end of BoundParameters is
		/// skipped, and the search goes on.
		/// </summary>
		protected internal EvdeFen.Sql.SpParameterInfo FindBoundParameterInfo(string name, int offset) {
			ExpressionList<EvdeFen.Sql.SqlValueExpression> expressions = GetParameterExpressions();
			for (int i = 0; i < expressions.Tr(); i++) {
				EvdeFen.Sql.SqlValueExpression expression = expressions.jC(i);
				if (StringUtil.y(expression.GetParameterName(), 1, name, offset)) {
					ParameterInfoList bound = GetBoundParameters();
					if (i < bound.g()) {
						return bound.c(i);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same search as FindParameterInfo, but over BoundParameters only.
		/// </summary>
		protected internal EvdeFen.Sql.SpParameterInfo FindInfoByName(string name, int offset) {
			ParameterInfoList infos = GetBoundParameters();
			for (int i = 0; i < infos.g(); i++) {
				EvdeFen.Sql.SpParameterInfo info = infos.c(i);
				if (StringUtil.y(info.GetParameterName(), 0, name, offset)) {
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Computed once: it starts at 1 and becomes 0 when the table name matches any
		/// LicenseProcedures entry under StringUtil.EX.
		/// </summary>
		private int GetProcedureKind() {
			if (-1 == procedureKind) {
				procedureKind = 1;
				EvdeFen.Sql.SqlTable table = GetProcedureTable();
				if (table != null) {
					string[] names = LicenseProcedures;
					for (int i = 0; i < names.Length; i++) {
						if (StringUtil.EX(names[i], table.GetName())) {
							procedureKind = 0;
						}
					}
				}
			}
			return procedureKind;
		}

		private EvdeFen.Sql.IResultSet ExecuteLocalProcedure() {
			EvdeFen.Sql.SqlTable table = GetProcedureTable();
			ProcedureReader reader = new ProcedureReader(X, null);
			// The script is looked up by the procedure name plus ".rsb"; a null handle is reported
			// as the procedure not existing.
			ResultSetHandle script = reader.a(table.GetName() + ".rsb", ProcedureReader.o);
			if (script == null) {
				string code = "ExecuteException";
				string message = "The procedure '{0}' does not exist.";
				object[] args = new object[1];
				args[0] = table.GetName();
				throw ProcedureException.c(code, message, args);
			}
			ArgumentDictionary arguments = new ArgumentDictionary();
			if (k != null) {
				int count = k.Size();
				for (int i = 0; i < count; i++) {
					EvdeFen.Sql.QueryParameter parameter = k.Get(i);
					// Names are lowercased and values passed as strings; every parameter must have
					// a non-null name here or ToLower throws.
					arguments.S(parameter.GetName().ToLower(), parameter.GetValueAsString());
				}
			}
			ResultHolder holder = new ResultHolder();
			ExecutionHandle handle = reader.P(ProcedureNameFormatter.m(table.GetName(), arguments), holder);
			reader.c(handle, script);
			// The returned result set is built from zero column definitions, whatever the script
			// placed in holder.
			EvdeFen.Sql.IResultSet result = new ResultSetBuilder(X, null).Y(new EvdeFen.Sql.ColumnInfo[0], new CachedList<ColumnItem>()).W();
			return result;
		}

		protected internal virtual void EnsureLoaded() {
			EnsureValidated();
			if (ProcedureInfo != null) {
				return;
			}
			EvdeFen.Sql.SqlTable table = GetProcedureTable();
			try {
				string catalog = table.GetCatalog();
				string schema = table.GetSchema();
				string name = table.GetName();
				ProcedureInfo = X.O(catalog, schema, name);
			}
			catch (Exception ex) {
				throw new DataAccessException("StoredProcedureStatement", ExceptionFormatter.GetMessage(ex), ex);
			}
			// Without j, without a statement, or for an EXEC statement, every procedure parameter
			// counts as bound and the expression list stays empty, so FindBoundParameterInfo then
			// never matches.
			if (j == null || j.GetStatement() == null || j.GetStatementType() == EvdeFen.Sql.StatementType.EXEC) {
				BoundParameters = ProcedureInfo;
				ParameterExpressions = new ExpressionList<EvdeFen.Sql.SqlValueExpression>();
				return;
			}
			int infoCount = ProcedureInfo.g();
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlValueExpression> parameterList = j.GetStatement().GetParameterList();
			BoundParameters = new ParameterInfoList();
			ParameterExpressions = new ExpressionList<EvdeFen.Sql.SqlValueExpression>(infoCount);
			// A single anonymous parameter switches the whole list to positional binding.
			bool hasAnonymous = false;
			for (int i = 0; i < parameterList.Count; i++) {
				if (parameterList.Get(i).IsAnonymousParameter()) {
					hasAnonymous = true;
					break;
				}
			}
			if (hasAnonymous) {
				for (int i = 0; i < infoCount; i++) {
					// Missing trailing values are allowed only for parameters that are not
					// required or carry a "default" extra info. A three-parameter procedure called
					// with two values fails only when the third is required and has no default.
					// List entries beyond infoCount are ignored.
					if (i >= parameterList.Size()) {
						EvdeFen.Sql.SpParameterInfo info = ProcedureInfo.c(i);
						if (info.GetIsRequired() && info.GetExtraInfo("default") == null) {
							throw ProcedureException.c("ExecuteException", "The number of parameters does not match.", new object[0]);
						}
					}
					else {
						EvdeFen.Sql.SqlValueExpression expression = parameterList.Get(i);
						// Non-parameter entries are skipped, so positions in BoundParameters can
						// differ from positions in the statement's list.
						if (expression != null && expression.IsParameter()) {
							EvdeFen.Sql.SpParameterInfo info = ProcedureInfo.c(i);
							// Types other than IN, INOUT and OUT go into neither list, which keeps
							// the two lists parallel.
							switch (info.GetParamType()) {
							case EvdeFen.Sql.ParameterType.IN:
							case EvdeFen.Sql.ParameterType.INOUT:
							case EvdeFen.Sql.ParameterType.OUT:
								BoundParameters.m(info);
								ParameterExpressions.Add(expression);
								break;
							}
						}
					}
				}
			}
			else {
				// Named binding: each parameter expression is matched by name with offset 1, and
				// an unmatched name aborts with "Unable to bind".
				for (int i = 0; i < parameterList.Count; i++) {
					EvdeFen.Sql.SqlValueExpression expression = parameterList.Get(i);
					if (expression != null && expression.IsParameter()) {
						EvdeFen.Sql.SpParameterInfo info = FindParameterInfo(expression.GetParameterName(), 1);
						if (info == null) {
							string code = "ExecuteException";
							string message = "Unable to bind the parameter: {0}.";
							object[] args = new object[1];
							args[0] = expression.GetParameterName();
							throw ProcedureException.c(code, message, args);
						}
						switch (info.GetParamType()) {
						case EvdeFen.Sql.ParameterType.IN:
						case EvdeFen.Sql.ParameterType.INOUT:
						case EvdeFen.Sql.ParameterType.OUT:
							BoundParameters.m(info);
							ParameterExpressions.Add(expression);
							break;
						}
					}
				}
			}
		}
	}
}

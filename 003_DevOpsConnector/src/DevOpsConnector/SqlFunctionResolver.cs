/*
 * Resolves SQL function names to IFunction objects by combining several sources. An optional
 * extension resolver from the connection is asked first. Then come a static table of built-ins, a
 * lazily built per-instance set of server-side functions, per-connection functions and explicitly
 * registered functions. Lookup picks among them by a kind argument and a resolve mode read in
 * LoadOptions. ResolveFormulaColumn uses that mode and an analysis of the statement to decide
 * whether a formula column is resolved as a server-side function or locally. Instances built with
 * a parent or through CloneForStatement share the parent's connection and registered dictionaries
 * by reference, while the built-in table and global server list are static and shared
 * process-wide.
 */
using System;
using System.IO;

using EvdeFen.Sql;

namespace DevOpsConnector
{
	internal sealed class SqlFunctionResolver : IFunctionResolver
	{
		/// <summary>
		/// Static table keyed by upper-case name and filled by the static constructor;
		/// AddGlobalFunction can add to it or replace non-server entries for every instance.
		/// </summary>
		private static FunctionMap<string, IFunction> builtInFunctions;

		/// <summary>
		/// Server-side functions added globally, kept as a list without removing duplicates; they
		/// reach an instance only when its server set is first built.
		/// </summary>
		private static ItemList<IFunction> globalServerFunctions;

		/// <summary>
		/// Built on first use by GetServerFunctions and never rebuilt, so global functions added
		/// afterwards are not seen by this instance.
		/// </summary>
		private CacheDictionary<string, IFunction> serverFunctions;

		private CacheDictionary<string, IFunction> connectionFunctions;

		/// <summary>
		/// Functions added through Register; Lookup consults them only when fallbackEnabled is true
		/// and no connection function matched.
		/// </summary>
		private CacheDictionary<string, IFunction> registeredFunctions;

		private SqlStatement statement;

		private DataConnection connection;

		private IFunctionResolver sourceResolver;

		private string resolveMode;

		private bool separateParamsSupport;

		private bool fallbackEnabled = true;

		static SqlFunctionResolver()
		{
			InitializeBuiltIns();
		}

		public SqlFunctionResolver(DataConnection dataConnection)
			: this(dataConnection, null)
		{
		}

		/// <summary>
		/// The parent's dictionaries are shared as references, not copied, so later additions to
		/// them are seen by both. If the parent's dictionary is still null, the child creates its
		/// own on first add.
		/// </summary>
		public SqlFunctionResolver(DataConnection dataConnection, SqlFunctionResolver parent)
		{
			connection = dataConnection;
			if (parent != null)
			{
				registeredFunctions = parent.registeredFunctions;
				connectionFunctions = parent.connectionFunctions;
			}
		}

		/// <summary>
		/// Neither constructor calls this; until it runs there is no source resolver, resolveMode
		/// is null and separate-parameter support is off. The mode defaults to WithoutPrecedence
		/// when the option is missing.
		/// </summary>
		public void LoadOptions()
		{
			sourceResolver = (IFunctionResolver)connection.GetExtensionInstance(typeof(IFunctionResolver));
			resolveMode = connection.GetStringOptionOrDefault(DbOptions.SourceResolvesFunctions, "WithoutPrecedence");
			separateParamsSupport = connection.GetBoolOption(DbOptions.SupportServerFuncWithSeparateParams, false);
		}

		public static void InitializeBuiltIns()
		{
			builtInFunctions = FunctionMapFactory.Create();
			builtInFunctions.Put("CASE", new CaseFunction());
			builtInFunctions.Put("CAST", new CastFunction());
			builtInFunctions.Put("ISNULL", new IsNullFunction());
			builtInFunctions.Put("SCOPE_IDENTITY", new ScopeIdentityFunction());
			builtInFunctions.Put("SYSTEM_VARIABLE", new SystemVariableFunction());
		}

		/// <summary>
		/// Creates a fresh resolver with options reloaded and bound to one statement. It shares
		/// this instance's two function dictionaries and fallback flag, but builds its own server
		/// set lazily.
		/// </summary>
		public SqlFunctionResolver CloneForStatement(SqlStatement sqlStatement)
		{
			SqlFunctionResolver resolver = new SqlFunctionResolver(connection);
			resolver.LoadOptions();
			resolver.connectionFunctions = connectionFunctions;
			resolver.registeredFunctions = registeredFunctions;
			resolver.fallbackEnabled = fallbackEnabled;
			resolver.statement = sqlStatement;
			return resolver;
		}

		/// <summary>
		/// Server-side functions go to the global list; any other function replaces a built-in of
		/// the same upper-cased name. A null function or an empty name is ignored.
		/// </summary>
		public static void AddGlobalFunction(IFunction function)
		{
			string name = (function == null) ? null : function.GetName();
			if (!StringUtil.IsNullOrEmpty(name))
			{
				string text = name.ToUpper();
				if (function.IsServerSideFunction())
				{
					if (globalServerFunctions == null)
					{
						globalServerFunctions = new ItemList<IFunction>();
					}
					globalServerFunctions.Add(function);
				}
				else
				{
					builtInFunctions.Put(text, function);
				}
			}
		}

		/// <summary>
		/// Adding a name that already exists replaces the earlier function, since keys are
		/// upper-cased names.
		/// </summary>
		public void AddConnectionFunction(IFunction function)
		{
			string name = (function == null) ? null : function.GetName();
			if (!StringUtil.IsNullOrEmpty(name))
			{
				string key = name.ToUpper();
				if (connectionFunctions == null)
				{
					connectionFunctions = new CacheDictionary<string, IFunction>();
				}
				connectionFunctions.Put(key, function);
			}
		}

		public void SetFallbackEnabled(bool enabled)
		{
			fallbackEnabled = enabled;
		}

		/// <summary>
		/// kind 1 searches built-ins only and kind 2 server functions only. kind 0 searches both,
		/// in an order set by mode: WithoutPrecedence checks built-ins first, Disable checks only
		/// built-ins, and any other mode checks server functions first. If nothing matches, the
		/// connection and then the registered dictionaries are tried.
		/// </summary>
		public IFunction Lookup(string name, int kind, string mode)
		{
			if (mode == null)
			{
				mode = resolveMode;
			}
			IFunction function = null;
			// An exception from the extension resolver is ignored and the lookup continues with
			// the local sources.
			if (sourceResolver != null)
			{
				try
				{
					function = sourceResolver.Lookup(name, kind, mode);
					if (function != null)
					{
						return function;
					}
				}
				catch (Exception)
				{
				}
			}
			// Keys are upper-cased here and in every dictionary, so lookups ignore case, e.g.
			// "sum" and "SUM" reach the same entry.
			CacheDictionary<string, IFunction> servers = GetServerFunctions();
			string key = name.ToUpper();
			if (kind == 1)
			{
				if (builtInFunctions.ContainsKey(key))
				{
					return builtInFunctions.Get(key);
				}
			}
			else if (kind == 2)
			{
				if (servers.ContainsKey(key))
				{
					return servers.Get(key);
				}
				// In FullFunction mode any unmatched name becomes a default function; in
				// UnregisteredFunction mode only a name that is not a built-in does.
				if (StringUtil.AreEqual("FullFunction", mode))
				{
					return CreateDefaultFunction(name);
				}
				if (StringUtil.AreEqual("UnregisteredFunction", mode) && !builtInFunctions.ContainsKey(key))
				{
					return CreateDefaultFunction(name);
				}
			}
			else if (kind == 0)
			{
				if (StringUtil.AreEqual("WithoutPrecedence", mode))
				{
					if (builtInFunctions.ContainsKey(key))
					{
						return builtInFunctions.Get(key);
					}
					if (servers.ContainsKey(key))
					{
						return servers.Get(key);
					}
				}
				else if (StringUtil.AreEqual("Disable", mode))
				{
					if (builtInFunctions.ContainsKey(key))
					{
						return builtInFunctions.Get(key);
					}
				}
				else
				{
					if (servers.ContainsKey(key))
					{
						return servers.Get(key);
					}
					if (builtInFunctions.ContainsKey(key))
					{
						return builtInFunctions.Get(key);
					}
				}
			}
			// Connection functions take precedence over registered ones of the same name.
			if (this.connectionFunctions != null && this.connectionFunctions.ContainsKey(key))
			{
				function = this.connectionFunctions.Get(key);
			}
			if (function == null && fallbackEnabled && this.registeredFunctions != null && this.registeredFunctions.ContainsKey(key))
			{
				function = this.registeredFunctions.Get(key);
			}
			if (function != null)
			{
				// For kind 1, a server-side function found in these dictionaries is rejected and
				// null is returned.
				if (kind == 1 && function.IsServerSideFunction())
				{
					return null;
				}
				if (kind == 2 && !function.IsServerSideFunction())
				{
					return function;
				}
			}
			return function;
		}

		/// <summary>
		/// The extension resolver wins when it returns a function; otherwise resolution uses this
		/// resolver's statement, its current mode and a new query evaluator from the connection.
		/// </summary>
		public IFunction ResolveFunction(SqlFormulaColumn column)
		{
			if (sourceResolver != null)
			{
				IFunction function = sourceResolver.ResolveFunction(column);
				if (function != null)
				{
					return function;
				}
			}
			return ResolveFormulaColumn(this, this.connection.CreateQueryEvaluator(), this.statement, column, resolveMode);
		}

		/// <summary>
		/// Throws if a kind-0 lookup in the current mode finds the name anywhere, including the
		/// extension resolver, built-ins, server functions and connection functions.
		/// </summary>
		public void Register(IFunction function)
		{
			string name = (function == null) ? null : function.GetName();
			if (!StringUtil.IsNullOrEmpty(name))
			{
				string key = name.ToUpper();
				if (Lookup(name, 0, resolveMode) != null)
				{
					throw new DataAccessException("Functions", MessageFormatter.Format("The function '{0}' already exists.", new object[] { name }));
				}
				if (registeredFunctions == null)
				{
					registeredFunctions = new CacheDictionary<string, IFunction>();
				}
				registeredFunctions.Put(key, function);
			}
		}

		/// <summary>
		/// Configured names are upper-cased and receive default functions, first occurrence kept.
		/// Global server functions are then put over them, so a global function named Sum replaces
		/// a configured "sum" entry under key SUM.
		/// </summary>
		public CacheDictionary<string, IFunction> GetServerFunctions()
		{
			if (serverFunctions == null)
			{
				serverFunctions = new CacheDictionary<string, IFunction>();
				string[] configuredFunctions = connection.GetStringArrayOptionOrDefault(DbOptions.ServerSideFunctions, null);
				for (int i = 0; configuredFunctions != null && i < configuredFunctions.Length; i++)
				{
					string key = configuredFunctions[i].ToUpper();
					if (!serverFunctions.ContainsKey(key))
					{
						serverFunctions.Put(key, CreateDefaultFunction(key));
					}
				}
				if (globalServerFunctions != null)
				{
					for (int j = 0; j < globalServerFunctions.GetCount(); j++)
					{
						IFunction function = globalServerFunctions.ItemAt(j);
						if (function != null)
						{
							string name = function.GetName();
							if (!StringUtil.IsNullOrEmpty(name))
							{
								serverFunctions.Put(name.ToUpper(), function);
							}
						}
					}
				}
			}
			return serverFunctions;
		}

		public bool GetSeparateParamsSupport()
		{
			return separateParamsSupport;
		}

		/// <summary>
		/// A statement counts as having no table when it is null, has no table, or its table name
		/// is recognised by IsNoTable. FullFunction and UnregisteredFunction only create generic
		/// functions when there is a table or no-table queries are enabled.
		/// </summary>
		public static IFunction ResolveFormulaColumn(SqlFunctionResolver resolver, IQueryEvaluation evaluation, SqlStatement sqlStatement, SqlFormulaColumn column, string mode)
		{
			string columnName = column.GetColumnName();
			bool supportNoTableQuery = AzureDevOpsSettings.sharedOptions.GetConfigAsBoolean(DbOptions.SupportNoTableQuery, false);
			bool noTable = false;
			if (sqlStatement == null || sqlStatement.GetTable() == null || SqlUtilities.IsNoTable(sqlStatement.GetTable().GetName()))
			{
				noTable = true;
			}

			IFunction function = null;
			// Disable mode bypasses the server-side analysis and returns a fixed local
			// implementation or a kind-1 lookup.
			if (mode != null && StringHelper.EqualsIgnoreCase(mode, "Disable"))
			{
				return GetKnownFunction(resolver, columnName, noTable);
			}
			// In FullFunction mode a failed server lookup is swallowed and replaced by a default
			// function, so this branch returns a function for any name.
			if (mode != null && StringHelper.EqualsIgnoreCase(mode, "FullFunction") && (!noTable || supportNoTableQuery))
			{
				try
				{
					function = resolver.Lookup(columnName, 2, null);
				}
				catch (Exception)
				{
				}
				if (function == null)
				{
					function = CreateDefaultFunction(columnName);
				}
				return function;
			}
			// The column resolves as server-side only when it and all nested formula parameters
			// can run on the server; otherwise only built-ins are considered.
			if (HasServerSideAggregate(resolver, evaluation, sqlStatement, column))
			{
				function = resolver.Lookup(columnName, 2, null);
			}
			else
			{
				function = resolver.Lookup(columnName, 1, null);
			}
			if (function == null && mode != null && StringHelper.EqualsIgnoreCase(mode, "UnregisteredFunction") && (!noTable || supportNoTableQuery))
			{
				function = new GenericFunction(columnName.ToUpper(), -99, 0, 1000);
			}
			return function;
		}

		/// <summary>
		/// Returns false at once for a known local function and true for a known server-side
		/// aggregate. Otherwise it rejects the column when the evaluator marks the column
		/// unsupported or ContainsServerFunctions reports a conflict, then requires every nested
		/// formula parameter to pass the same test.
		/// </summary>
		private static bool HasServerSideAggregate(SqlFunctionResolver resolver, IQueryEvaluation evaluation, SqlStatement sqlStatement, SqlFormulaColumn column)
		{
			string columnName = column.GetColumnName();
			IFunction function = resolver.Lookup(columnName, 0, null);
			if (function != null)
			{
				if (!function.IsServerSideFunction())
				{
					return false;
				}
				if (function.IsAggregateFunction())
				{
					return true;
				}
			}
			ItemList<object> unsupported = null;
			if (sqlStatement != null)
			{
				// The whole statement is checked by the evaluator to collect the elements it
				// cannot execute.
				unsupported = evaluation.CanExecute(new SQLQuery(new SqlParser(sqlStatement), 1)).GetUnsupportedElements();
			}
			if ((unsupported != null && unsupported.Contains(column)) || ContainsServerFunctions(resolver, column, unsupported, resolver.GetSeparateParamsSupport()))
			{
				return false;
			}
			// The enumerator is disposed in finally because the loop can return early.
			SqlCollectionEnum<SqlExpression> enumerator = column.GetParameters().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SqlExpression current = enumerator.Current;
					if (current is SqlFormulaColumn && !HasServerSideAggregate(resolver, evaluation, sqlStatement, (SqlFormulaColumn)current))
					{
						return false;
					}
				}
			}
			finally
			{
				if (enumerator != null)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true when a column parameter belongs to an unsupported join's table (matched by
		/// alias) or to a subquery whose text equals an unsupported element. Without
		/// separate-parameter support it also returns true for parameters spanning more than one
		/// alias: with a.x and b.y, alias a is stored and b then differs.
		/// </summary>
		private static bool ContainsServerFunctions(IFunctionResolver resolver, SqlFormulaColumn column, ItemList<object> unsupported, bool separateParams)
		{
			string alias = null;
			SqlCollection<SqlExpression> parameters = column.GetParameters();
			for (int i = 0; i < parameters.Size(); i++)
			{
				SqlExpression sqlExpression = parameters.Get(i);
				if (!(sqlExpression is SqlGeneralColumn))
				{
					continue;
				}
				SqlGeneralColumn sqlGeneralColumn = (SqlGeneralColumn)sqlExpression;
				SqlTable table = sqlGeneralColumn.GetTable();
				SqlQueryStatement query = null;
				if (table != null)
				{
					query = table.GetQuery();
					if (!separateParams)
					{
						if (alias != null)
						{
							if (!StringUtil.AreEqual(alias, table.GetAlias()))
							{
								return true;
							}
						}
						else
						{
							alias = table.GetAlias();
						}
					}
				}
				if (unsupported != null)
				{
					for (int j = 0; j < unsupported.GetCount(); j++)
					{
						if (unsupported.ItemAt(j) is SqlJoin)
						{
							SqlJoin sqlJoin = (SqlJoin)unsupported.ItemAt(j);
							if (table != null && StringUtil.AreEqual(table.GetAlias(), sqlJoin.GetTable().GetAlias()))
							{
								return true;
							}
						}
						else if (query != null && query.ToString().Equals(unsupported.ItemAt(j).ToString()))
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// The extension resolver can only add a true result; any exception during local resolution
		/// gives false.
		/// </summary>
		public bool IsServerSideFunction(SqlTable table, SqlFormulaColumn column)
		{
			if (sourceResolver != null && sourceResolver.IsServerSideFunction(table, column))
			{
				return true;
			}
			try
			{
				IFunction function = ResolveFunction(column);
				if (function != null)
				{
					return function.IsServerSideFunction();
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Returns a new instance for a fixed set of names on every call and passes all other names
		/// to a kind-1 lookup. BIG_COUNT and AVG receive true when a table is present.
		/// </summary>
		private static IFunction GetKnownFunction(IFunctionResolver resolver, string name, bool noTable)
		{
			if (StringHelper.EqualsIgnoreCase(name, "CAST"))
			{
				return new CastFunction();
			}
			if (StringHelper.EqualsIgnoreCase(name, "CASE"))
			{
				return new CaseFunction();
			}
			if (StringHelper.EqualsIgnoreCase(name, "ISNULL"))
			{
				return new IsNullFunction();
			}
			if (StringHelper.EqualsIgnoreCase(name, "COUNT"))
			{
				return new CountFunction();
			}
			if (StringHelper.EqualsIgnoreCase(name, "BIG_COUNT"))
			{
				return new BigCountFunction((!noTable) ? true : false);
			}
			if (StringHelper.EqualsIgnoreCase(name, "SUM"))
			{
				return new SumFunction();
			}
			if (StringHelper.EqualsIgnoreCase(name, "AVG"))
			{
				return new AvgFunction((!noTable) ? true : false);
			}
			if (StringHelper.EqualsIgnoreCase(name, "MIN"))
			{
				return new MinFunction();
			}
			if (StringHelper.EqualsIgnoreCase(name, "MAX"))
			{
				return new MaxFunction();
			}
			return resolver.Lookup(name, 1, null);
		}

		/// <summary>
		/// Common aggregates and CASE, CAST, EXPR and ISNULL get specific implementations; any
		/// other name gets a generic function.
		/// </summary>
		public static IFunction CreateDefaultFunction(string name)
		{
			if (StringHelper.EqualsIgnoreCase(name, "SUM"))
			{
				return new GenericFunction("SUM", -99, 1, 1, true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "AVG"))
			{
				return new GenericFunction("AVG", -99, 1, 1, true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "MIN"))
			{
				return new GenericFunction("MIN", -99, 1, 1, true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "MAX"))
			{
				return new GenericFunction("MAX", -99, 1, 1, true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "COUNT"))
			{
				return new GenericFunction("COUNT", 11, 0, 1, true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "COUNT_BIG"))
			{
				return new GenericFunction("COUNT_BIG", 12, 1, 1, true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "COUNT_DISTINCT"))
			{
				return new GenericFunction("COUNT_DISTINCT", 11, 1, 1, true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "CASE"))
			{
				return new CaseFunction();
			}
			if (StringHelper.EqualsIgnoreCase(name, "CAST"))
			{
				return new CastFunction(true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "EXPR"))
			{
				return new ExprFunction(true);
			}
			if (StringHelper.EqualsIgnoreCase(name, "ISNULL"))
			{
				return new IsNullFunction();
			}
			// The generic return type is copied from a built-in of exactly this name when that
			// built-in reports a value other than -99; otherwise -99 is kept.
			int retType = -99;
			if (builtInFunctions.ContainsKey(name))
			{
				IFunction function = builtInFunctions.Get(name);
				if (function != null && function.GetReturnDataType() != -99)
				{
					retType = function.GetReturnDataType();
				}
			}
			return new GenericFunction(name, retType, 0, 255);
		}
	}
}

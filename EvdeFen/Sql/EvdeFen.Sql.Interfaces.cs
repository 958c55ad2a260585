using System;
using System.Collections.Generic;
namespace EvdeFen.Sql {
	/// <summary>
	/// NONE holds 0, so an unset clause type reads as NONE.
	/// </summary>
	public enum CLAUSE_TYPE {
		NONE,
		COLUMNS,
		TABLE,
		CRITERIA,
		GROUPBY,
		HAVING,
		ORDERBY,
		NESTED_QUERY,
		VALUES
	}
	/// <summary>
	/// Implicit values run from NONE = 0 to CUSTOM = 14, with EQUAL = 1, IN = 11 and NOT_IN = 12.
	/// Reordering members changes these numbers for any code that stores or compares them as ints.
	/// </summary>
	public enum ComparisonType {
		NONE,
		EQUAL,
		BIGGER_EQUAL,
		BIGGER,
		SMALLER_EQUAL,
		SMALLER,
		NOT_EQUAL,
		IS_NOT,
		IS,
		FALSE,
		LIKE,
		IN,
		NOT_IN,
		CONTAINS,
		CUSTOM,
		IS_NULL,
		IS_NOT_NULL
	}
	/// <summary>
	/// Values are implicit, start at ADOOpsFullColumnNameForJoins = 0 and follow declaration order.
	/// The order is not alphabetical throughout; CheckCacheUseParentId comes after
	/// CustomTokenStores. Inserting or removing a member shifts the number of every later member,
	/// which matters wherever an option is stored or passed as an int.
	/// </summary>
	public enum DbOptions {
		ADOOpsFullColumnNameForJoins,
		ADOOpsTableAliasAsPrefix,
		AllowDateLiterals,
		AllowListExtraColumns,
		AllowMultipleSchemas,
		AllowUpdatesWithoutKey,
		AllowUpdateWithSubQuery,
		AllowUpdateKeys,
		AllowUpdateView,
		AllowNormalizeSQL,
		AllowEvaluateCriteria,
		AllowScalarFunctions,
		AltQueryProcessor,
		BatchOperationMode,
		BinaryDataFormat,
		BinaryDataOperation,
		CacheKeyProperties,
		CacheMetadataSchemas,
		CacheMetadataTables,
		CacheMetadataTableColumns,
		CacheMetadataProcedures,
		CacheMetadataProcedureParameters,
		CacheMetadataIndex,
		CaseSensitive,
		CatalogProperty,
		CheckNumericDateRanges,
		ClusterManager,
		CultureName,
		CustomizedProviderFunctionFilter,
		CustomizedSysCatalogs,
		CustomizedSysTableColumns,
		CustomizedSysViewColumns,
		CustomizedSysTables,
		CustomizedSysViews,
		CustomizedTableTypeExtension,
		CustomizedCapabilities,
		CustomTokenStores,
		CheckCacheUseParentId,
		ClientPagingMode,
		CreateSchemaProcedures,
		CriteriaDateFilter,
		DataTypeExtensionClass,
		DataContextChain,
		DefaultCatalog,
		Dialect,
		DisableAutoCommitInBatch,
		DisableEngineOptimization,
		EnableEFAdvancedQuery,
		ExpandAsteriskColumn,
		ExternalBulkInfoColumns,
		ExpandCatalogSchemas,
		FixedPageSize,
		FlexibleSchema,
		FunctionResolverExtension,
		HasDynamicProperty,
		HasEmbeddedOAuthToken,
		IdentifierCloseQuote,
		IdentifierOpenQuote,
		IdentifierPattern,
		InsertOptimizationBehavior,
		IsBulkModeSupport,
		JdbcDbUrlPattern,
		KeyProperties,
		MaxCachePageCount,
		MaximumRequestRetries,
		MaxKeyColumnSize,
		MergeAlways,
		NewGeneralEvaluation,
		NormalizationOptions,
		NumericFunctions,
		OAuthGrantType,
		OAuthRefreshPercent,
		OptimizationEtc,
		PageSizeValueSource,
		ParallelLevel,
		ParallelPageProviderQueueSize,
		ParameterNameMaxLength,
		ParseSql,
		PersistingInternalTables,
		PreferredCacheOptions,
		PreferredDateFormats,
		PreferNETDateFormat,
		ProviderOptionsExtensionClass,
		PseudoColumns,
		PseudoFunctions,
		PseudoTableProvider,
		PagingMode,
		PageBufferMaxPages,
		QueryEvaluation,
		QueryFullMetadata,
		QueryPassthroughAlternativeName,
		QuerySlicer,
		ReplicateQueryIndividualRecords,
		ReplicationGetDeletedBuffer,
		ReplicationMaxDateQuery,
		ReplicationMaxFunction,
		ReplicationMinDateQuery,
		ReplicationMinFunction,
		ReplicationStartDate,
		ReplicationSkipGetDeleted,
		ReplicationSupportDeleted,
		ReplicationTimeCheckColumns,
		IgnoreIntervalsOnInitialReplicate,
		ReplicationReplaceInvalidDatesWithNull,
		ReplicationSkipTables,
		ReportsGMTTime,
		RequiresInputArgs,
		RetryWaitTime,
		ResetSchemaCacheOnDDL,
		RSBKnownOperations,
		ResultsIncludeSchema,
		SchemaProperty,
		ServerSideFunctions,
		SortProcedures,
		SortTables,
		SourceDatetimeStringFormat,
		SourceDateStringFormat,
		SourceTimeStringFormat,
		SourceResolvesAliases,
		SourceResolvesBatchSize,
		SourceResolvesConstantColumns,
		SourceResolvesFunctions,
		SQLDialectCustomCompareOp,
		SQLCapabilityCriteria,
		SSISSourceDefineClass,
		StatementFactory,
		StringFunctions,
		SupportsAccessMultipleIdSelect,
		SupportsDateLiterals,
		SupportDeleteAll,
		SupportEnhancedSql,
		SupportLastResultQuery,
		SupportIntervalExpressions,
		SupportInsertWithoutCreateTable,
		SupportMetaQueryFilter,
		SupportMetaSchemaFilter,
		SupportNoTableQuery,
		SupportPreparedQuerySchema,
		SupportSchemaOnlyQuery,
		SupportsMultipleCatalogs,
		SupportsMultipleSchemas,
		SupportsOnlyCatalogOrSchema,
		SupportTransaction,
		SupportsMetadataTableExactFilter,
		SupportIndexInProvider,
		SupportServerFuncWithSeparateParams,
		SystemFunctions,
		TestConnectionOp,
		TimeDateFunctions,
		UseConnectionPooling,
		UseGMTForDates,
		UseInputCatAndScheInProcedures,
		UseInternalName,
		UseICoreConnectionInProvider,
		UseMappedInput,
		UseNewHttpApi,
		UseNewResultSetPolicy,
		UseOAuth,
		UseRSBTime,
		UseSSL,
		UseTimeZoneForTime,
		UseVectorItemsInBatch,
		UseNewBatch,
		ValidateInsertColumns,
		VerifyQueryTableQualifier,
		XAuthProperties,
		HttpInBufferSize,
		SQLKeywords,
		// Options the other parts configure, added after the first set so its numbers stay.
		ADDED_TABLES,
		AccessibleTables,
		AggregateSourceFunctions,
		ApiKeyProperties,
		CachedMetadataTables,
		CheckingReferencedViews,
		ColumnProperties,
		ConnectionProperties,
		CreateSchemaFile,
		DDLFileProperties,
		DESTECUBE_TO_MDSCHEMA_MAP,
		DateFormats,
		DateTimeFormats,
		DateTimeSpecifierColumnLocations,
		Dates,
		DefaultQueryScope,
		DynamicColumns,
		ExcelFile_URI,
		ExcludedTables,
		ExtendedMetadataUniqueNames,
		ExtraUrlParameters,
		FauxIdentityColumn,
		LocationProperties,
		MetadataCacheKeyProperties,
		ModifiedColumns,
		NoMatchingPKPlaceholderInIfStatements,
		NoValidatePlaceholderSchemas,
		NotSupportedDataSourceActions,
		NullPseudoColumns,
		PRINTVALID_PROPERTIES,
		SchemaProperties,
		SolutionProperties,
		SourceDateTimeStringFormat,
		SupportedSourceFunctions,
		TABLE_UNSUPPORTED_CREATEDDL,
		TABLE_VALID_QUALIFIERS,
		TableProperties,
		TablesPropertiesUse,
		TimeCheckColumns,
		UseExpandItemCriteria,
		UseRSBSchemaColumns,
		ReplicateTimeCheckColumns
	}
	public interface IBatchOperationMgr {
		void AddBatch(SqlParser query);
		void AddBatch(SqlParser query, QueryParameterCollection parameters);
		void ClearBatch();
		int[] ExecuteBatch();
		int GetBatchAffectedRows(int index);
		System.Exception GetBatchError(int index);
		int GetBatchCount();
	}
	public interface IConnectionPool {
		IDataConnection Acquire(string edition, string connectionString);
		/// <summary>
		/// This overload adds an ObjectDictionary of properties to the edition and connection
		/// string taken by the two-argument form.
		/// </summary>
		IDataConnection Acquire(string edition, string connectionString, DevOpsConnector.ObjectDictionary properties);
		void ReleaseConn(IDataConnection conn);
		void ClearPool(string connectionString);
		void ClearAll();
	}
	public interface IConvertibleObject {
		object ConvertTo(int dataType, int scale);
	}
	public interface IDataAccess {
		IDataAccess GetNext();
		int GetIsolationLevel();
		bool GetAutoCommit();
		CatalogInfo[] GetCatalogs();
		SchemaInfo[] GetSchemas(string catalog);
		TableInfo[] GetTables(string catalog, string schema, string table, string[] types);
		ColumnInfo[] GetColumns(string catalog, string schema, string table);
		PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table);
		ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType);
		IndexInfo[] GetIndexes(string catalog, string schema, string table);
		SpInfo[] GetProcedures(string catalog, string schema, string procedure);
		SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure);
		IDataStatement CreateStatement(SQLQuery query);
		PreparedResult PrepareQuery(IDataStatement statement);
		IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior);
		void TestConnection();
		void Connect();
		void Disconnect();
		void Reset();
		void SetAutoCommit(bool commitOption);
		void BeginTransaction();
		void CommitTransaction();
		void RollbackTransaction();
		void SetIsolationLevel(int level);
		void CancelQuery(IDataStatement statement);
	}
	public interface IDataConnection {
		string GetCatalogName();
		string GetSchemaName();
		DevOpsConnector.ItemList<string> ListConnectionPropertyNames();
		string GetConnectionProperty(string name);
		void SetConnectionProperty(string name, string value);
		CatalogInfo[] GetCatalogs();
		SchemaInfo[] GetSchemas(string catalog);
		TableInfo[] GetTables(string catalog, string schema, string table);
		TableInfo[] GetViews(string catalog, string schema, string view);
		ColumnInfo[] GetColumns(string catalog, string schema, string table);
		SpInfo[] GetProcedures(string catalog, string schema, string procedure);
		SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure);
		object GetDbOption(DbOptions option);
		void RegisterFunction(IFunction function);
		IFunctionResolver GetFunctionResolver(SqlStatement statement);
		ILogger GetLogger();
	}
	public interface IDataMetadata {
		ColumnInfo[] GetColumnMetadata(string catalog, string schema, string table);
		TableInfo[] GetTableMetadata(string catalog, string schema, string table);
		TableInfo[] GetViewMetadata(string catalog, string schema, string table);
	}
	public interface IDataStatement {
		IDataConnection GetConnection();
		string GetUserStatementId();
		int GetTimeout();
		void SetTimeout(int timeout);
		bool GetQueryPassThrough();
		void SetQueryPassThrough(bool passThrough);
		SQLQuery GetQuery();
		void SetQuery(SQLQuery query);
		QueryParameterCollection GetQueryParameters();
		void SetQueryParameters(QueryParameterCollection parameters);
		void Close();
		void SetDisableThreading(bool disableThreading);
		bool GetDisableThreading();
	}
	public interface IDataTypeExtension {
		void SetPlatform(string value);
		DataTypeInfo[] GetSupportedDataTypes();
		string GetDataTypeName(ColumnInfo info);
		bool CanConvertTo(ColumnInfo info, int type);
		object ConvertTo(object orgValue, ColumnInfo info, int dataType);
	}
	public interface IExtraInfo {
		string GetExtraInfo(string infoName);
		string[] ListExtraInfoNames();
	}
	public interface IFormula {
		object Evaluate(FormulaEvaluationContext ctx, IResultSet rs);
		ResultDataType GetResultDataType(FormulaEvaluationContext ctx);
		IFunction GetFunction(FormulaEvaluationContext ctx);
		bool ResultIsConstant();
	}
	public interface IFormulaBuilder {
		IFormula Build(SqlExpression expr);
	}
	public interface IFunction {
		object Evaluate(FunctionEvaluationContext ctx, object[] parameters);
		IFunctionArg Prepare(IFunctionArg[] args);
		string GetName();
		int GetReturnDataType();
		int GetMaxArgs();
		int GetMinArgs();
		bool IsServerSideFunction();
		bool IsAggregateFunction();
		bool IsPreEvaluatable();
	}
	public interface IFunctionArg {
		ColumnInfo GetDynamicBinding();
		SqlValue GetStaticBinding();
	}
	public interface IFunctionResolver {
		IFunction ResolveFunction(SqlFormulaColumn formula);
		IFunction Lookup(string name, int searchOption, string resolvesFunctionBehavior);
		void Register(IFunction function);
		bool IsServerSideFunction(SqlTable table, SqlFormulaColumn formula);
	}
	public interface ILogger {
		void Log(int logLevel, string code, string message);
		void Log(int logLevel, string code, string message, string module, string subModule);
		void Log(int logLevel, string code, byte[] message);
		void Log(int logLevel, string code, byte[] message, string module, string subModule);
		/// <summary>
		/// The offset and length select a slice of message. The four overloads with a byte[] differ
		/// only by this slice and by module and subModule.
		/// </summary>
		void Log(int logLevel, string code, byte[] message, int offset, int length);
		void Log(int logLevel, string code, byte[] message, int offset, int length, string module, string subModule);
		void Log(int logLevel, string code, string format, string[] args);
		void Log(int logLevel, string code, string format, string[] args, string module, string subModule);
		void LogException(int verbosity, string code, System.Exception ex);
	}
	public interface IMultipleResultSet {
		bool NextResult();
		bool IsSPResult();
	}
	public interface INextPageWatcher {
		void OnNextPage(object sender);
		void OnPageEnd(PageInfo nextPage);
	}
	public interface IPageResult {
		bool SetIndexWithinPage(int idx);
		int GetRowsInPage();
		void SetCacheSize(int size);
		int GetCacheSize();
		bool MoveToFirstPage();
		bool NextPage();
		bool IsPagingSupport();
	}
	public interface IProviderOptionsExtension {
		void Initialize();
		IDataConnection GetDataConnection();
		object GetConfig(DbOptions dboption);
	}
	public interface IQueryEvaluation {
		IQueryEvaluationResult CanExecute(SQLQuery query);
		IQueryEvaluationResult CanExecuteCUD(SQLQuery query);
		IDataConnection GetConnection();
		void SetConnection(IDataConnection connection);
	}
	public interface IQueryEvaluationResult {
		ResultInfo GetResultInfo();
		SQLQuery GetExecutableQuery();
		DevOpsConnector.ItemList<object> GetUnsupportedElements();
		/// <summary>
		/// The outer keys are OperationRank values, and each maps to its own list of objects.
		/// </summary>
		DevOpsConnector.CacheDictionary<OperationRank, DevOpsConnector.ItemList<object>> GetUnsupportedOperations();
		DevOpsConnector.CacheDictionary<object, object> GetExecutionTips();
	}
	public interface IRelationalDataAccess {
		IResultSet GetRelationalCatalogs(string catalogName);
		IResultSet GetRelationalUsers(string userName);
		void ChangeCatalog(string catalogName);
	}
	public interface IResultSet {
		bool Previous();
		bool Next();
		bool Absolute(int row);
		void Close();
		ColumnInfo[] GetMetadata();
		object GetValue(int colIndex);
		object GetValue(int colIndex, int dataType);
		int GetColumnCount();
		int GetRowsAffected();
		void AddNextPageWatcher(INextPageWatcher watcher);
	}
	public interface ISPResultSet {
		SpParameterInfo[] GetOutputParameters();
		object GetOutputValue(string parameterName, int dataType);
		object GetReturnValue(int dataType);
	}
	public interface ISqlCloneable {
		object Clone();
	}
	public interface ISqlElement {
		void Accept(ISqlQueryVisitor visitor);
	}
	/// <summary>
	/// The constraint means T must implement ISqlElement. A CompareTo implementation can therefore
	/// rely on T exposing Accept.
	/// </summary>
	public interface ISqlElementComparable<T> where T : ISqlElement {
		int CompareTo(T o);
	}
	public interface ISqlExprEvaluator {
		SqlValue Evaluate(SqlExpression expr);
	}
	public interface ISqlQueryVisitor {
		void Visit(SqlTable table);
		void Visit(SqlStatement stmt);
		void Visit(SqlColumn column);
		void Visit(SqlConditionNode criteria);
	}
	public interface ISubStatementSupport {
		IDataStatement GetOriginalStatement();
	}
	public interface ISupportClose {
		void Close();
	}
	public interface ISupportConnection {
		void SetConnection(IDataConnection conn);
		IDataConnection GetConnection();
	}
	public interface ITableMatch {
		SqlTable Create(SqlTable t, TablePartType type);
		bool Accept(SqlTable t, TablePartType type);
		bool Unwind(SqlTable t, TablePartType type);
	}
	public interface ITableTypeExtension {
		string[] GetTableTypes();
		string[] GetViewTypes();
	}
	public interface IValueComparer {
		bool Compare(object left, object right, ComparisonType comparison);
	}
	public interface IValueConverter {
		string GetValueAsString(object objVal, string nullValue);
		long GetValueAsLong(object objVal, long nullVal);
		int GetValueAsInt(object objVal, int nullVal);
		short GetValueAsShort(object objVal, short nullVal);
		byte GetValueAsByte(object objVal, byte nullVal);
		bool GetValueAsBoolean(object objVal, bool nullVal);
		double GetValueAsDouble(object objVal, double nullVal);
		float GetValueAsFloat(object objVal, float nullVal);
		decimal GetValueAsDecimal(object objVal, decimal nullVal);
		DevOpsConnector.IntervalValue GetValueAsRSBDateTime(object objVal, DevOpsConnector.IntervalValue nullVal);
		object GetValueAsObject(object objVal, int dataType, int scale, object nullValue);
	}
	public interface IWarningsSupport {
		System.Collections.Generic.List<SQLWarning> GetWarnings();
		void ClearWarnings();
	}
	/// <summary>
	/// NONE is declared last and holds 9. The zero value, which is default(JoinType), an unset
	/// field or a cast from 0, is LEFT, not NONE.
	/// </summary>
	public enum JoinType {
		LEFT,
		RIGHT,
		FULL,
		INNER,
		CROSS,
		NATURAL,
		COMMA,
		LEFT_SEMI,
		LEFT_ANTI,
		NONE
	}
	/// <summary>
	/// There is no [Flags] attribute and the values run 0, 1, 2 and so on. Combining members with |
	/// gives another member rather than a set. For example, ImplicitNaturalJoin (1) |
	/// ImplicitCrossJoin (2) gives 3, which is ImplicitInnerJoin.
	/// </summary>
	public enum NormalizationOptions {
		ImplicitCommaJoin,
		ImplicitNaturalJoin,
		ImplicitCrossJoin,
		ImplicitInnerJoin,
		TableExprWithQuery,
		CriteriaWithSubQuery,
		CriteriaWithNot,
		Criteria,
		ResolveTableAlias,
		FixUniqueAlias,
		UniqueAlias,
		CriteriaInJoin,
		OperationExpression,
		AppendNestedQueryTableName,
		RightJoin,
		MinimizeCriteria,
		ConstantColumn,
		FormulaAlias,
		NestedJoin,
		Distinct,
		Count_Distinct,
		PredictTrue,
		EquiInnerJoin,
		SemiAntiJoinIN,
		SemiAntiJoinEXISTS,
		FunctionSubstitute,
		CoreFunctionSubstitute,
		RemoveDistinctIfColumnUnique,
		StrExprOrderBy,
		WrapSubExpr,
		ConcatFlatten,
		ExpandAsterisk,
		AnonymousAlias,
		ReplaceAliasInGroupBy,
		ReplaceAliasInOrderBy,
		ReplaceByAliasInGroupBy,
		ReplaceByAliasInOrderBy,
		DummyTable,
		ResolveObjectNames,
		EmptyGroupBy
	}
	/// <summary>
	/// None holds 0 and Full holds 11. These values serve as dictionary keys in
	/// IQueryEvaluationResult.GetUnsupportedOperations, so renumbering them changes the keys.
	/// </summary>
	public enum OperationRank {
		None,
		Where,
		Join,
		Grouping,
		Having,
		OrderBy,
		Limit,
		Offset,
		SubSelect,
		Union,
		SelectListItem,
		Full
	}
	public enum PIVOTType {
		PIVOT,
		UNPIVOT
	}
	/// <summary>
	/// Complete holds 0, None holds 1 and Partial holds 2. So default(ResultInfo) reads as
	/// Complete, not None.
	/// </summary>
	public enum ResultInfo {
		Complete,
		None,
		Partial
	}
	/// <summary>
	/// Asc holds 0, so an unset SortOrder is ascending. Desc holds 1.
	/// </summary>
	public enum SortOrder {
		Asc,
		Desc
	}
	public enum SqlAlterOptions {
		ADD_COLUMN,
		ALTER_COLUMN,
		DROP_COLUMN,
		RENAME_COLUMN,
		RENAME_TABLE,
		ADD_FOREIGN_KEY,
		DROP_CONSTRAINT,
		ADD_CONSTRAINT
	}
	/// <summary>
	/// Units are declared from largest to smallest, so YEAR = 0 and MICROSECOND = 9, and a lower
	/// value means a coarser unit. Adjacent members are not a fixed ratio apart: WEEK to DAY is 7,
	/// but DAY to HOUR is 24.
	/// </summary>
	public enum SqlIntervalFieldTypes {
		YEAR,
		QUARTER,
		MONTH,
		WEEK,
		DAY,
		HOUR,
		MINUTE,
		SECOND,
		MILLISECOND,
		MICROSECOND
	}
	public enum SqlLogicalOperator {
		Unknown,
		And,
		Or
	}
	public enum SqlMergeOpType {
		MERGE_UPDATE,
		MERGE_INSERT,
		MERGE_DELETE
	}
	/// <summary>
	/// No [Flags] attribute is present. BitwiseAND is a plain member with value 6, not a bit mask.
	/// </summary>
	public enum SqlOperationType {
		CONCAT,
		PLUS,
		MINUS,
		MULTIPLY,
		DIVIDE,
		MODULUS,
		BitwiseAND
	}
	/// <summary>
	/// UNKNOWN holds 0 and NULL holds 1. A default or unset SqlValueType therefore means unknown,
	/// not a SQL null value.
	/// </summary>
	public enum SqlValueType {
		UNKNOWN,
		NULL,
		STRING,
		BOOLEAN,
		NUMBER,
		DATETIME,
		BINARY,
		INT
	}
	public enum TableConstraintType {
		UNIQUE,
		PRIMARY_KEY,
		FOREIGN_KEY,
		CHECK
	}
	public enum TablePartType {
		NestedJoin,
		NestedQuery,
		SimpleTable,
		JoinPart,
		CrossApply,
		Pivot,
		TVF
	}
	public enum TokenKind {
		Identifier,
		Keyword,
		Parameter,
		Str,
		UnquotedStr,
		Number,
		Bool,
		Operator,
		Comment,
		Open,
		Close,
		Dot,
		Null,
		ESCInitiator,
		ESCTerminator,
		Reference
	}
	public enum UnionType {
		UNION,
		UNION_ALL,
		EXCEPT,
		INTERSECT
	}
	public enum WinFrameOptionType {
		UNBOUNDED_PRECEDING,
		UNBOUNDED_FOLLOWING,
		CURRENT_ROW,
		PRECEDING,
		FOLLOWING
	}
	public enum WinFrameType {
		ROWS,
		RANGE
	}


}

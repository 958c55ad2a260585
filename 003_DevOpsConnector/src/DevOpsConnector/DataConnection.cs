using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The engine-side connection: its properties and options, logging, metadata and data-access
	/// factories. DevOpsConnection and PostgresDataConnection are the two; each joins the names
	/// its callers use in its DataConnection file.
	/// </summary>
	internal interface DataConnection : IDataConnection {
		DevOpsConnection AsConnection();
		IDataAccessor CreateCacheDataAccess(bool forWrite);
		IDataAccess CreateFilteredDataAccess();
		IQueryEvaluation CreateQueryEvaluator();
		bool GetBoolConnectionProperty(string name, bool defaultValue);
		bool GetBoolOption(DbOptions option, bool defaultValue);
		ISessionInfo GetCacheProvider();
		ITypeMapper GetCapabilityChecker();
		string GetCatalogName();
		ColumnInfo[] GetColumns(string catalog, string schema, string table);
		string GetConnectionProperty(string name);
		IDataAccess GetDataAccess();
		object GetDbOption(DbOptions option);
		object GetExtensionInstance(Type type);
		FormulaEvaluationContext GetFormulaContext();
		string GetFullConnectionString();
		int GetIntConnectionProperty(string name, int defaultValue);
		int GetIntOption(DbOptions option, int defaultValue);
		ILogger GetLogger();
		object GetRawOption(DbOptions option);
		IMetadataProvider GetSchemaCache();
		string GetSchemaName();
		SourceDataTimeFormats GetSourceTimeFormats();
		CacheDictionary<string, ColumnGroup> GetStatementViews(SqlStatement statement);
		string[] GetStringArrayOptionOrDefault(DbOptions option, string[] defaultValue);
		string GetStringOptionOrDefault(DbOptions option, string defaultValue);
		void LogException(Exception error, int level);
		void LogMessage(string message, int level, string module, string subModule);
		void RegisterFunction(IFunction function);
		/// <summary>
		/// DevOpsConnection maps Vf to GetBoolConnectionProperty.
		/// </summary>
		bool Vf(string name, bool defaultValue);
		/// <summary>
		/// DevOpsConnection maps e to LogMessage.
		/// </summary>
		void e(string message, int level, string module, string subModule);
		/// <summary>
		/// DevOpsConnection maps pK to GetNormalizationOption.
		/// </summary>
		NormalizationOption pK();
		/// <summary>
		/// DevOpsConnection maps pV(Type) to GetExtensionInstance.
		/// </summary>
		object pV(Type type);
		/// <summary>
		/// DevOpsConnection maps pr to GetCapabilityMask.
		/// </summary>
		uint pr();
		/// <summary>
		/// DevOpsConnection maps xV to GetBoolOption.
		/// </summary>
		bool xV(DbOptions option, bool defaultValue);
		/// <summary>
		/// DevOpsConnection maps xf to GetDataAccess.
		/// </summary>
		IDataAccess xf();
		DataSource GetQueryCache();
		dynamic GetSettings(params object[] args);
		dynamic Vm(params object[] args);
		/// <summary>
		/// DevOpsConnection maps pA to GetQueryCache.
		/// </summary>
		DataSource pA();
		dynamic xC(params object[] args);
	}
}

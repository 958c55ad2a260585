using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	// PostgresDataConnection (DevOpsConnector.PostgresDataConnection.cs) under the names its
	// DataConnection callers use.
	internal partial class PostgresDataConnection {
		DevOpsConnection DataConnection.AsConnection() { return GetSqlDialect(); }
		/// <summary>
		/// Always creates a new accessor and passes forWrite through unchanged.
		/// </summary>
		IDataAccessor DataConnection.CreateCacheDataAccess(bool forWrite) { return CreateDataAccessor(forWrite); }
		/// <summary>
		/// Uses GetDataAccessor, while xf below uses GetDataAccess; the two are different members.
		/// </summary>
		IDataAccess DataConnection.CreateFilteredDataAccess() { return GetDataAccessor(); }
		IQueryEvaluation DataConnection.CreateQueryEvaluator() { return GetQueryEvaluation(); }
		/// <summary>
		/// Connection properties are read as text and converted by StringUtil.yc with the given
		/// default. GetBoolOption below reads DbOptions instead.
		/// </summary>
		bool DataConnection.GetBoolConnectionProperty(string name, bool defaultValue) { return StringUtil.yc(GetConnectionProperty(name), defaultValue); }
		bool DataConnection.GetBoolOption(DbOptions option, bool defaultValue) { return GetBoolDbOption(option, defaultValue); }
		ISessionInfo DataConnection.GetCacheProvider() { return GetSessionInfo(); }
		ITypeMapper DataConnection.GetCapabilityChecker() { return GetTypeMapper(); }
		object DataConnection.GetExtensionInstance(Type type) { return GetServiceOfType(type); }
		int DataConnection.GetIntConnectionProperty(string name, int defaultValue) { return StringUtil.P(GetConnectionProperty(name), defaultValue); }
		int DataConnection.GetIntOption(DbOptions option, int defaultValue) { return GetIntDbOption(option, defaultValue); }
		object DataConnection.GetRawOption(DbOptions option) { return GetDbOption2(option); }
		IMetadataProvider DataConnection.GetSchemaCache() { return GetMetadataProvider(); }
		SourceDataTimeFormats DataConnection.GetSourceTimeFormats() { return GetSourceDateTimeFormats(); }
		CacheDictionary<string, ColumnGroup> DataConnection.GetStatementViews(SqlStatement statement) { return GetStatementParameters(statement); }
		string[] DataConnection.GetStringArrayOptionOrDefault(DbOptions option, string[] defaultValue) { return GetStringArrayDbOption(option, defaultValue); }
		string DataConnection.GetStringOptionOrDefault(DbOptions option, string defaultValue) { return GetStringDbOption(option, defaultValue); }
		void DataConnection.LogMessage(string message, int level, string module, string subModule) { WriteLogEntry(message, level, module, subModule); }
		/// <summary>
		/// Reads a named option through GetBoolOption(string). xV below reads a DbOptions value
		/// instead.
		/// </summary>
		bool DataConnection.Vf(string name, bool defaultValue) { return GetBoolOption(name, defaultValue); }
		/// <summary>
		/// Same target as LogMessage, so both names write the same log entry.
		/// </summary>
		void DataConnection.e(string message, int level, string module, string subModule) { WriteLogEntry(message, level, module, subModule); }
		NormalizationOption DataConnection.pK() { return GetNormalizationOption(); }
		/// <summary>
		/// Same lookup as GetExtensionInstance.
		/// </summary>
		object DataConnection.pV(Type type) { return GetServiceOfType(type); }
		uint DataConnection.pr() { return GetMaxPacketSize(); }
		bool DataConnection.xV(DbOptions option, bool defaultValue) { return GetBoolDbOption(option, defaultValue); }
		IDataAccess DataConnection.xf() { return GetDataAccess(); }
		DataSource DataConnection.GetQueryCache() { throw new Exception("Not implemented"); }
		dynamic DataConnection.GetSettings(params object[] args) { throw new Exception("Not implemented"); }
		dynamic DataConnection.Vm(params object[] args) { throw new Exception("Not implemented"); }
		DataSource DataConnection.pA() { throw new Exception("Not implemented"); }
		dynamic DataConnection.xC(params object[] args) { throw new Exception("Not implemented"); }

		/// <summary>
		/// The connection's properties as one connection string.
		/// </summary>
		string DataConnection.GetFullConnectionString() {
			// Each property is written with its current value, in the order
			// ListConnectionPropertyNames gives. Quoting of values is left to ToConnectionString.
			ConnectionStringWriter writer = new ConnectionStringWriter();
			foreach (string name in ListConnectionPropertyNames()) {
				writer.SetProperty(name, GetConnectionProperty(name));
			}
			return writer.ToConnectionString();
		}
	}
}

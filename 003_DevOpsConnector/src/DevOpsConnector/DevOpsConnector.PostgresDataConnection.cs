/*
 * Exposes a dictionary of connection properties through the IDataConnection and
 * IConnectionProperties interfaces. Property names are lowercased both when read and when
 * inserted, so a lookup only matches keys stored in lower case. Boolean and integer options are
 * read from those properties, and any error falls back to a default. GetDateTimeSettings and
 * GetSourceDateTimeSettings each build a ConnectionSettings3 from the properties on the first call
 * and return that same object on later calls. GetLogger hands back the logger of the wrapped inner
 * connection when one was given.
 */
using System;

namespace DevOpsConnector
{
	internal partial class PostgresDataConnection : DataConnection, EvdeFen.Sql.IDataConnection, IConnectionProperties
	{
		/// <summary>
		/// The wrapped connection is read only by GetLogger. It may be null, and then GetLogger
		/// returns null.
		/// </summary>
		private EvdeFen.Sql.IDataConnection innerConnection;
		/// <summary>
		/// Cache for GetDateTimeSettings; it stays null until the first call builds it.
		/// </summary>
		private ConnectionSettings3 dateTimeSettings;
		/// <summary>
		/// Cache for GetSourceDateTimeSettings, built on the first call in the same way as
		/// dateTimeSettings.
		/// </summary>
		private ConnectionSettings3 sourceDateTimeSettings;
		private ObjectDictionary properties = new ObjectDictionary();
		public PostgresDataConnection(ObjectDictionary connectionProperties, EvdeFen.Sql.IDataConnection connection)
		{
			// Keeps the caller's dictionary by reference and replaces the field's initial empty
			// one, so SetConnectionProperty adds entries to the caller's object.
			this.properties = connectionProperties;
			this.innerConnection = connection;
		}
		public string GetCatalogName()
		{
			return null;
		}
		public string GetSchemaName()
		{
			return null;
		}
		public ItemList<string> ListConnectionPropertyNames()
		{
			ItemList<string> names = new ItemList<string>();
			Enumerator2 enumerator = this.properties.X();
			while (enumerator.Ur())
			{
				// Each enumerated item is cast to string, so a non-string entry makes this throw
				// InvalidCastException.
				names.Add((string)enumerator.UY());
			}
			return names;
		}
		public EvdeFen.Sql.IDataAccess GetDataAccess()
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.IDataAccess GetDataAccessor()
		{
			throw new Exception("Not implemented");
		}
		public ISessionInfo GetSessionInfo()
		{
			throw new Exception("Not implemented");
		}
		public IDataAccessor CreateDataAccessor(bool a)
		{
			throw new Exception("Not implemented");
		}
		public ICommandBuilder GetCommandBuilder()
		{
			throw new Exception("Not implemented");
		}
		public string GetConnectionProperty(string name)
		{
			// The name is lowercased first. A null name therefore throws NullReferenceException,
			// and a key stored with uppercase letters is never found. The value is cast to string.
			return (string)this.properties.T(name.ToLower());
		}
		public void SetConnectionProperty(string name, string value)
		{
			// Adds the pair only when the lowercased key is absent. An existing value is left as
			// it is, so this method never overwrites.
			bool flag = !this.properties.ContainsKey(name.ToLower());
			if (flag)
			{
				this.properties.G(name.ToLower(), value);
			}
		}
		public EvdeFen.Sql.CatalogInfo[] GetCatalogs()
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.SchemaInfo[] GetSchemas(string catalog)
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.TableInfo[] GetTables(string catalog, string schema, string table)
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.TableInfo[] GetViews(string catalog, string schema, string view)
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.ColumnInfo[] GetColumns(string catalog, string schema, string table)
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.SpInfo[] GetProcedures(string catalog, string schema, string procedure)
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
		{
			throw new Exception("Not implemented");
		}
		public object GetDbOption(EvdeFen.Sql.DbOptions option)
		{
			return null;
		}
		public void RegisterFunction(EvdeFen.Sql.IFunction function)
		{
		}
		public EvdeFen.Sql.IFunctionResolver GetFunctionResolver(EvdeFen.Sql.SqlStatement statement)
		{
			return null;
		}
		public EvdeFen.Sql.IQueryEvaluation GetQueryEvaluation()
		{
			throw new Exception("Not implemented");
		}
		public IMetadataProvider GetMetadataProvider()
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.FormulaEvaluationContext GetFormulaContext()
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.NormalizationOption GetNormalizationOption()
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.IFormulaBuilder GetFormulaBuilder()
		{
			throw new Exception("Not implemented");
		}
		public object GetServiceOfType(Type type)
		{
			throw new Exception("Not implemented");
		}
		public void WriteLogEntry(string message, int level, string category, string detail)
		{
			throw new Exception("Not implemented");
		}
		public void ResetState()
		{
			throw new Exception("Not implemented");
		}
		public void RefreshTable(string catalog, string schema, string table)
		{
			throw new Exception("Not implemented");
		}
		public CacheDictionary<string, ColumnGroup> GetStatementParameters(EvdeFen.Sql.SqlStatement statement)
		{
			throw new Exception("Not implemented");
		}
		public ITypeMapper GetTypeMapper()
		{
			throw new Exception("Not implemented");
		}
		public uint GetMaxPacketSize()
		{
			throw new Exception("Not implemented");
		}
		public DevOpsConnection GetSqlDialect()
		{
			throw new Exception("Not implemented");
		}
		public void ClearSession()
		{
			throw new Exception("Not implemented");
		}
		public DataSource GetSchemaProvider()
		{
			throw new Exception("Not implemented");
		}
		public ItemList<string> ListConnectionPropertyValues(string name)
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.ILogger GetLogger()
		{
			EvdeFen.Sql.ILogger result;
			bool flag = this.innerConnection == null;
			if (flag)
			{
				result = null;
			}
			else
			{
				// Without an inner connection there is no logger and null is returned; otherwise
				// the inner connection's logger is returned.
				result = this.innerConnection.GetLogger();
			}
			return result;
		}
		public ConnectionSettings3 GetDateTimeSettings()
		{
			// Built only once. Property changes made after the first call do not reach the cached
			// object.
			bool flag = this.dateTimeSettings == null;
			if (flag)
			{
				this.dateTimeSettings = ConnectionSettings3.bfo.R();
				this.dateTimeSettings.G(this.GetBoolOption("UseGMTForDates", false));
				// The convertdatetimetogmt option feeds both the k and X setters here.
				// GetSourceDateTimeSettings instead sends ReportsGMTTime to k.
				this.dateTimeSettings.k(this.GetBoolOption("convertdatetimetogmt", false));
				this.dateTimeSettings.X(this.GetBoolOption("convertdatetimetogmt", false));
				try
				{
					// Any exception from this call is swallowed, so the remaining settings are
					// still applied.
					this.dateTimeSettings.yG(ConnectionSettings3.yW("Current"));
				}
				catch (Exception ex)
				{
				}
				string text = this.GetConnectionProperty("DateTimeStringFormat");
				// When StringUtil.QL is true for the property text, the built-in pattern is used
				// instead. The date and time formats below follow the same fallback scheme.
				flag = StringUtil.QL(text);
				if (flag)
				{
					text = "yyyy-MM-dd'T'HH:mm:ss.fffzzz";
				}
				this.dateTimeSettings.O(text);
				text = this.GetConnectionProperty("DateStringFormat");
				flag = StringUtil.QL(text);
				if (flag)
				{
					text = "yyyy-MM-dd";
				}
				this.dateTimeSettings.P(text);
				text = this.GetConnectionProperty("TimeStringFormat");
				flag = StringUtil.QL(text);
				if (flag)
				{
					text = "HH:mm:ss.fff";
				}
				this.dateTimeSettings.h(text);
				// This object gets no preferred date formats, unlike the source settings, which
				// take PreferredDateFormats.
				this.dateTimeSettings.L(new string[0]);
				// Default mode here, while the source settings use ConvertMode.Source.
				this.dateTimeSettings.yy(ConnectionSettings3.ConvertMode.Default);
				this.dateTimeSettings.yb(this.GetBoolOption("BooleanAsBit", false));
			}
			return this.dateTimeSettings;
		}
		public ConnectionSettings3 GetSourceDateTimeSettings()
		{
			bool flag = this.sourceDateTimeSettings == null;
			if (flag)
			{
				this.sourceDateTimeSettings = ConnectionSettings3.bfo.R();
				this.sourceDateTimeSettings.G(this.GetBoolOption("UseGMTForDates", false));
				this.sourceDateTimeSettings.X(this.GetBoolOption("convertdatetimetogmt", false));
				// Defaults to true, unlike the false defaults of the other boolean options.
				this.sourceDateTimeSettings.k(this.GetBoolOption("ReportsGMTTime", true));
				// Always a one-element array, even when PreferredDateFormats is unset. In that
				// case its single entry is whatever GetConnectionProperty returned.
				this.sourceDateTimeSettings.L(new string[]
				{
					this.GetConnectionProperty("PreferredDateFormats")
				});
				flag = !StringUtil.QL(this.GetConnectionProperty("SourceDatetimeStringFormat"));
				if (flag)
				{
					this.sourceDateTimeSettings.O(this.GetConnectionProperty("SourceDatetimeStringFormat"));
				}
				else
				{
					this.sourceDateTimeSettings.O("yyyy-MM-dd'T'HH:mm:ss.fffzzz");
				}
				// The date format is fixed here and has no property override.
				this.sourceDateTimeSettings.P("yyyy-MM-dd");
				this.sourceDateTimeSettings.F(this.GetBoolOption("replaceinvaliddateswithnull", false));
				this.sourceDateTimeSettings.I(this.GetBoolOption("ReplaceInvalidTypesWithNull", false));
				this.sourceDateTimeSettings.yy(ConnectionSettings3.ConvertMode.Source);
				// The timestamp scale falls back to 3 when the property cannot be read.
				this.sourceDateTimeSettings.Z(this.GetIntOption("defaulttimestampscale", 3));
				this.sourceDateTimeSettings.yc(StringUtil.yG(this.GetConnectionProperty("EmptyDateValue"), null));
			}
			return this.sourceDateTimeSettings;
		}
		public bool GetBoolOption(string name, bool defaultValue)
		{
			bool result;
			try
			{
				// Any exception, including a NullReferenceException for a null name or an invalid
				// cast in GetConnectionProperty, yields defaultValue instead of propagating.
				result = StringUtil.yc(this.GetConnectionProperty(name), defaultValue);
			}
			catch (Exception ex)
			{
				result = defaultValue;
			}
			return result;
		}
		public int GetIntOption(string name, int defaultValue)
		{
			int result;
			try
			{
				// Same fallback rule as GetBoolOption: any exception returns defaultValue.
				result = StringUtil.P(this.GetConnectionProperty(name), defaultValue);
			}
			catch (Exception ex)
			{
				result = defaultValue;
			}
			return result;
		}
		public object GetDbOption2(EvdeFen.Sql.DbOptions option)
		{
			throw new Exception("Not implemented");
		}
		public string GetStringDbOption(EvdeFen.Sql.DbOptions option, string defaultValue)
		{
			throw new Exception("Not implemented");
		}
		public string[] GetStringArrayDbOption(EvdeFen.Sql.DbOptions option, string[] defaultValue)
		{
			throw new Exception("Not implemented");
		}
		public bool GetBoolDbOption(EvdeFen.Sql.DbOptions option, bool defaultValue)
		{
			return defaultValue;
		}
		public int GetIntDbOption(EvdeFen.Sql.DbOptions option, int defaultValue)
		{
			throw new Exception("Not implemented");
		}
		public bool HasConnectionProperty(string name)
		{
			throw new Exception("Not implemented");
		}
		public string GetDefaultSchema()
		{
			throw new Exception("Not implemented");
		}
		public EvdeFen.Sql.SourceDataTimeFormats GetSourceDateTimeFormats()
		{
			throw new Exception("Not implemented");
		}
		public void LogWarning(string message, int level)
		{
			throw new Exception("Not implemented");
		}
		public void LogException(Exception exception, int level)
		{
			throw new Exception("Not implemented");
		}
	}
}

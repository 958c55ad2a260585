/*
 * Holds the provider-wide setup: the data-access chain chosen per connection, the option set, the
 * map from operation names to command types, and the extra SQL functions. Static field
 * initializers run before the static constructor body, so BaseOptions, OperationTypes and
 * ServerSideFunctionNames already exist when the constructor runs. It tags BaseOptions with
 * SoqlOptionsExtension and fills it through ConfigureOptions. It then registers the operation
 * types and passes the built-in functions to FunctionRegistry.S. ConfigureOptions can also fill
 * other builders, as SoqlOptionsExtension does.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Transactions;
using System.Xml.Serialization;
using SalesforceConnector;

namespace SalesforceConnector
{
	internal class ProviderConfiguration
	{
		/// <summary>
		/// Builds a chain of data-access layers, each constructed with the layer it wraps. The
		/// order is Root, then Logging, then Throttling (only for EnhancedQuery), then Retry, with
		/// either Standard or Mfa on top. Both top candidates wrap the same Retry instance, and
		/// only one of them is returned.
		/// </summary>
		public static EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection c, EvdeFen.Sql.DataAccessOptions d)
		{
			bool flag = d == EvdeFen.Sql.DataAccessOptions.EnhancedQuery;
			EvdeFen.Sql.IDataAccess result;
			if (flag)
			{
				EvdeFen.Sql.IDataAccess root = new RootDataAccess(c, null);
				EvdeFen.Sql.IDataAccess logging = new LoggingDataAccess(c, root);
				EvdeFen.Sql.IDataAccess throttling = new ThrottlingDataAccess(c, logging);
				EvdeFen.Sql.IDataAccess retry = new RetryDataAccess(c, throttling);
				EvdeFen.Sql.IDataAccess standard = new StandardDataAccess(c, retry);
				EvdeFen.Sql.IDataAccess mfa = new MfaDataAccess(c, retry, new MfaTokenHandler());
				// Mfa is chosen only when all of these hold: authscheme equals "okta" ignoring
				// case, SSOProperties is non-empty, and parsing SSOProperties yields a pair whose
				// w field equals "mfatype" ignoring case. Every other case returns standard.
				bool flag2 = !StringUtil.EqualsIgnoreCase(c.GetConnectionProperty("authscheme"), "okta") || StringUtil.IsNullOrEmpty(c.GetConnectionProperty("SSOProperties"));
				if (flag2)
				{
					result = standard;
				}
				else
				{
					string ssoProperties = c.GetConnectionProperty("SSOProperties");
					bool flag3 = false;
					try
					{
						ConnectionStringParser parser = new ConnectionStringParser(ssoProperties);
						ConnectionStringPair pair;
						// The loop runs until Q returns null. An exception from the parser is
						// swallowed and flag3 keeps whatever value it had, so an mfatype pair seen
						// before a parse failure still selects Mfa.
						while ((pair = parser.Q()) != null)
						{
							bool flag4 = pair.w != null;
							if (flag4)
							{
								bool flag5 = StringUtil.EqualsIgnoreCase(pair.w, "mfatype");
								if (flag5)
								{
									flag3 = true;
								}
							}
						}
					}
					catch (Exception)
					{
					}
					result = (flag3 ? mfa : standard);
				}
			}
			else
			{
				// Same selection as above, except that no ThrottlingDataAccess layer sits between
				// Logging and Retry.
				EvdeFen.Sql.IDataAccess root2 = new RootDataAccess(c, null);
				EvdeFen.Sql.IDataAccess logging2 = new LoggingDataAccess(c, root2);
				EvdeFen.Sql.IDataAccess retry2 = new RetryDataAccess(c, logging2);
				EvdeFen.Sql.IDataAccess standard2 = new StandardDataAccess(c, retry2);
				EvdeFen.Sql.IDataAccess mfa2 = new MfaDataAccess(c, retry2, new MfaTokenHandler());
				bool flag6 = !StringUtil.EqualsIgnoreCase(c.GetConnectionProperty("authscheme"), "okta") || StringUtil.IsNullOrEmpty(c.GetConnectionProperty("SSOProperties"));
				if (flag6)
				{
					result = standard2;
				}
				else
				{
					string ssoProperties2 = c.GetConnectionProperty("SSOProperties");
					bool flag7 = false;
					try
					{
						ConnectionStringParser parser2 = new ConnectionStringParser(ssoProperties2);
						ConnectionStringPair pair2;
						while ((pair2 = parser2.Q()) != null)
						{
							bool flag8 = pair2.w != null;
							if (flag8)
							{
								bool flag9 = StringUtil.EqualsIgnoreCase(pair2.w, "mfatype");
								if (flag9)
								{
									flag7 = true;
								}
							}
						}
					}
					catch (Exception)
					{
					}
					result = (flag7 ? mfa2 : standard2);
				}
			}
			return result;
		}

		/// <summary>
		/// Fills a builder with the provider's options. Each call creates a new BulkApiPagingMode,
		/// so separate builders do not share its isBulkV1 field.
		/// </summary>
		public static void ConfigureOptions(EvdeFen.Sql.DbOptionBuilder c)
		{
			c.Config(EvdeFen.Sql.DbOptions.SourceResolvesBatchSize, true);
			c.Config(EvdeFen.Sql.DbOptions.ExternalBulkInfoColumns, typeof(BulkInfoColumnSource));
			c.Config(EvdeFen.Sql.DbOptions.PseudoTableProvider, typeof(PhantomTableProvider));
			c.Config(EvdeFen.Sql.DbOptions.IsBulkModeSupport, true);
			c.Config(EvdeFen.Sql.DbOptions.DynamicColumns, new string[]
			{
				"SOQL",
				"ExternalIdColumn",
				"SFRealtionshipType",
				"JobId",
				"RecordType",
				"ColumnDelimiter",
				"FilterScope"
			});
			c.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
			c.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken, true);
			c.Config(EvdeFen.Sql.DbOptions.XAuthProperties, "User,Password");
			c.Config(EvdeFen.Sql.DbOptions.SolutionProperties, new string[]
			{
				"CreateReportSchema.RSB",
				"CreateSchema.RSB"
			});
			// Both formats carry milliseconds. The first expects a literal Z, and the second
			// expects a numeric offset such as +02:00.
			c.Config(EvdeFen.Sql.DbOptions.DateFormats, new string[]
			{
				"yyyy-MM-dd'T'HH:mm:ss.fffZ",
				"yyyy-MM-dd'T'HH:mm:ss.fffzzz"
			});
			c.Config(EvdeFen.Sql.DbOptions.SupportsDateLiterals, true);
			// Each entry has the form Name=key, pairing a column property name with the key on its
			// right; TableProperties below uses the same form.
			c.Config(EvdeFen.Sql.DbOptions.ColumnProperties, new string[]
			{
				"DisplayName=label",
				"InternalName=internal",
				"SalesforceType=sf_type",
				"IsExternalId=externalId"
			});
			c.Config(EvdeFen.Sql.DbOptions.TableProperties, new string[]
			{
				"DisplayName=label",
				"DisplayNamePlural=labelPlural",
				"InternalName=internal",
				"SupportGetDeleted=SupportGetDeleted"
			});
			c.Config(EvdeFen.Sql.DbOptions.ModifiedColumns, new string[]
			{
				"SystemModstamp",
				"LastModifiedDate",
				"CreatedDate",
				"LoginTime"
			});
			c.Config(EvdeFen.Sql.DbOptions.ReplicationSupportDeleted, true);
			c.Config(EvdeFen.Sql.DbOptions.ExpandAsteriskColumn, true);
			c.Config(EvdeFen.Sql.DbOptions.ServerSideFunctions, ProviderConfiguration.ServerSideFunctionNames);
			c.Config(EvdeFen.Sql.DbOptions.ADOOpsTableAliasAsPrefix, true);
			c.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.AddToDefaultNormalizations("RightJoin,RemoveDistinctIfColumnUnique,UniqueAlias"));
			c.Config(EvdeFen.Sql.DbOptions.SupportsAccessMultipleIdSelect, true);
			c.Config(EvdeFen.Sql.DbOptions.PagingMode, new BulkApiPagingMode());
			c.Config(EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, SqlCapabilities.byg);
			c.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(ReportFilterRewriter));
			c.Config(EvdeFen.Sql.DbOptions.AccessibleTables, new string[]
			{
				"User"
			});
			c.Config(EvdeFen.Sql.DbOptions.UseNewHttpApi, true);
			c.Config(EvdeFen.Sql.DbOptions.ValidateInsertColumns, true);
			c.Config(EvdeFen.Sql.DbOptions.UseTimeZoneForTime, false);
			c.Config(EvdeFen.Sql.DbOptions.UseRSBTime, true);
		}

		/// <summary>
		/// ProviderOptionsExtensionClass is set on BaseOptions before ConfigureOptions fills in the
		/// rest. SoqlOptionsExtension.Initialize later calls ConfigureOptions on its own builder,
		/// which does not receive this entry.
		/// </summary>
		static ProviderConfiguration()
		{
			ProviderConfiguration.BaseOptions.Config(EvdeFen.Sql.DbOptions.ProviderOptionsExtensionClass, typeof(SoqlOptionsExtension));
			ProviderConfiguration.ConfigureOptions(ProviderConfiguration.BaseOptions);
			// The keys share one upper-case prefix followed by the operation name; for example,
			// SELECT maps to SoqlQueryExecutor and TESTCONNECTION maps to ResetOperation.
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.CREATETABLE", typeof(TableDdlCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.ALTERTABLE", typeof(AlterTableCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.DROPTABLE", typeof(DeleteObjectCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.EXECUTEOPERATION", typeof(SalesforceOperation));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.CREATESCHEMA", typeof(SchemaCreateCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.LISTCOLUMNS", typeof(OrderItemsMetadataBuilder));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.TESTCONNECTION", typeof(ResetOperation));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.SELECT", typeof(SoqlQueryExecutor));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.ADD", typeof(InsertRowCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.UPDATE", typeof(UpdateRowOperation));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.GETDELETED", typeof(DeletedRecordsQuery));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.DELETE", typeof(RowDeleteCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.LISTTABLES", typeof(TableMetadataReader));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.UPLOADATTACHMENT", typeof(AttachmentUploadOperation));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.UPLOADDOCUMENT", typeof(DocumentUploadOperation));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.UPLOADCONTENTDOCUMENT", typeof(ContentDocumentUploadOperation));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.DOWNLOADATTACHMENT", typeof(AttachmentDownloadCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.DOWNLOADDOCUMENT", typeof(DocumentDownloadCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.DOWNLOADCONTENTDOCUMENT", typeof(ContentDownloadCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.GETFORMULAS", typeof(FormulaColumnScanner));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.QUERYBATCH", typeof(QueryBatchProcessor));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.RETRIEVE", typeof(MetadataRetriever));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.DEPLOY", typeof(DeployCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.DEPLOYDETAILS", typeof(DeployStatusCommand));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.CREATEREPORTSCHEMA", typeof(ReportSchemaCreator));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.LISTINDEXES", typeof(IndexMetadataReader));
			ProviderConfiguration.OperationTypes.Nv("MELMETRO.SALESFORCEADOOPS.PICKLISTVALUES", typeof(PicklistRowWriter));
			// Fourteen functions are passed to FunctionRegistry.S: CONVERTCURRENCY, TOLABEL and
			// twelve calendar functions. All share the trailing arguments 1, 1 and false, and the
			// calendar ones all share the second argument 11.
			FunctionRegistry.S(new BuiltinFunction("CONVERTCURRENCY", 7, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("TOLABEL", 16, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("CALENDAR_MONTH", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("CALENDAR_QUARTER", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("CALENDAR_YEAR", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("DAY_IN_MONTH", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("DAY_IN_WEEK", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("DAY_IN_YEAR", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("FISCAL_MONTH", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("FISCAL_QUARTER", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("FISCAL_YEAR", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("HOUR_IN_DAY", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("WEEK_IN_MONTH", 11, 1, 1, false));
			FunctionRegistry.S(new BuiltinFunction("WEEK_IN_YEAR", 11, 1, 1, false));
		}

		/// <summary>
		/// Maps each operation name to the command type registered for it in the static
		/// constructor.
		/// </summary>
		public static NameDictionary<string, Type> OperationTypes = new NameDictionary<string, Type>();

		public static NameDictionary<string, Type> ExtraOperationTypes = null;

		/// <summary>
		/// The shared option builder, tagged with SoqlOptionsExtension and then filled by
		/// ConfigureOptions in the static constructor.
		/// </summary>
		public static EvdeFen.Sql.DbOptionBuilder BaseOptions = new EvdeFen.Sql.DbOptionBuilder();

		/// <summary>
		/// Passed to the ServerSideFunctions option. Besides the calendar names, it lists
		/// CONVERTCURRENCY, TOLABEL, aggregates such as SUM and COUNT_DISTINCT, MINDATE and
		/// DISTINCT.
		/// </summary>
		public static string[] ServerSideFunctionNames = new string[]
		{
			"CONVERTCURRENCY",
			"CALENDAR_MONTH",
			"CALENDAR_QUARTER",
			"CALENDAR_YEAR",
			"DAY_IN_MONTH",
			"DAY_IN_WEEK",
			"DAY_IN_YEAR",
			"DAY_ONLY",
			"FISCAL_MONTH",
			"FISCAL_QUARTER",
			"FISCAL_YEAR",
			"HOUR_IN_DAY",
			"WEEK_IN_MONTH",
			"WEEK_IN_YEAR",
			"SUM",
			"AVG",
			"MIN",
			"MINDATE",
			"MAX",
			"COUNT",
			"COUNT_DISTINCT",
			"TOLABEL",
			"DISTINCT"
		};

		/// <summary>
		/// The same calendar names as in ServerSideFunctionNames, including DAY_ONLY.
		/// </summary>
		public static string[] CalendarFunctionNames = new string[]
		{
			"CALENDAR_MONTH",
			"CALENDAR_QUARTER",
			"CALENDAR_YEAR",
			"DAY_IN_MONTH",
			"DAY_IN_WEEK",
			"DAY_IN_YEAR",
			"DAY_ONLY",
			"FISCAL_MONTH",
			"FISCAL_QUARTER",
			"FISCAL_YEAR",
			"HOUR_IN_DAY",
			"WEEK_IN_MONTH",
			"WEEK_IN_YEAR"
		};
	}
}

/*
 * Sets up provider-wide configuration once, in the static constructor, and builds a data-access
 * chain for each connection. The static constructor applies ConfigureOptions and further options
 * to OptionBuilder, passes each operation name with a type to OperationTypes, and registers a SQL
 * dialect processor. CreateDataAccess stacks layers on a BaseDataAccess, each constructed around
 * the previous one. It adds a DataAccessProxy on top when isRestFlow finds a REST connection to
 * SharePoint Online without federated auth.
 */
using System;
using System.Data.Sql;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
	internal class SharePointProviderRegistry
	{
		/// <summary>
		/// Keys use two prefixes, SHAREPOINTADOOPS and SHAREPOINTRESTADOOPS, each with its own set
		/// of operation names.
		/// </summary>
		public static StringMap<String, Type> OperationTypes = new StringMap<String, Type>();
		public static DbOptionBuilder OptionBuilder = new DbOptionBuilder();
		public static StringMap<String, Type> LegacyTypeMap = null;
		/// <summary>
		/// EnhancedQuery inserts QueryDataAccess between the metadata and result layers; every
		/// other option value builds the chain without it. Each constructor receives the layer
		/// built before it, so ResultDataAccess is the outermost layer unless the proxy is added.
		/// </summary>
		public static IDataAccess CreateDataAccess(IDataConnection conn, DataAccessOptions opts){
			IDataAccess adapter;
			if(opts == DataAccessOptions.EnhancedQuery){
				adapter = new BaseDataAccess(conn, null);
				adapter = new MetadataDataAccess(conn, adapter);
				adapter = new QueryDataAccess(conn, adapter);
				adapter = new ResultDataAccess(conn, adapter);
				if(isRestFlow(conn)){
					IDataAccess monitor = new DataAccessProxy(conn, adapter);
					return monitor;
				}
				return adapter;
			}else{
				adapter = new BaseDataAccess(conn, null);
				adapter = new MetadataDataAccess(conn, adapter);
				adapter = new ResultDataAccess(conn, adapter);
				if(isRestFlow(conn)){
					IDataAccess monitor = new DataAccessProxy(conn, adapter);
					return monitor;
				}
				return adapter;
			}
		}

		/// <summary>
		/// Holds the options shared by any builder passed in. The static constructor applies it to
		/// OptionBuilder before adding the provider-specific options, so those later settings reach
		/// OptionBuilder only.
		/// </summary>
		public static void ConfigureOptions(DbOptionBuilder builder) {
			builder.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
			builder.Config(DbOptions.AllowMultipleSchemas, true);
			builder.Config(DbOptions.ProviderOptionsExtensionClass, typeof(DbOptionsInitializer));
			builder.Config(DbOptions.ExtendedMetadataUniqueNames, new string[] { "Modified", "item_modified", "TimeLastModified", "LastItemModifiedDate" });
			FunctionRegistry.g(new SubstringOfDefinition("SUBSTRINGOF", 3, 2, 2, false));
		}
		/// <summary>
		/// The schema comparison ignores case. The edition has its spaces removed before the
		/// comparison, so 'SharePoint Online' also matches. Federated schemes always exclude the
		/// REST flow, even on SharePoint Online.
		/// </summary>
		private static bool isRestFlow(IDataConnection conn){
			bool rest = StringHelper.EqualsIgnoreCase("REST", conn.GetConnectionProperty("schema"));
			string edition = conn.GetConnectionProperty("SharepointEdition").Replace(" ","");
			if(rest && StringHelper.EqualsIgnoreCase(edition, "SharepointOnline") && !SharePointAuthHelper.UsesFederatedAuth(conn)){
				return true;
			}else{
				return false;
			}
		}
		/// <summary>
		/// Runs once, before the first use of any static member, so OptionBuilder and
		/// OperationTypes are filled before CreateDataAccess or any lookup relies on them.
		/// </summary>
		static SharePointProviderRegistry() {
			SharePointProviderRegistry.ConfigureOptions(OptionBuilder);
			// Qualifier names that table references accept, set only on OptionBuilder.
			OptionBuilder.Config(DbOptions.TABLE_VALID_QUALIFIERS, new string[] { "Subfolder","CAMLQuery","QueryOptions","ViewId","UserName","GroupName","RoleName","Group","Role","ObjectName","ObjectType","ItemID","IgnoreFilter","FullClientFilter" });
			OptionBuilder.Config(DbOptions.IsBulkModeSupport, true);
			OptionBuilder.Config(DbOptions.ReplicationSupportDeleted, false);
			OptionBuilder.Config(DbOptions.ADOOpsTableAliasAsPrefix, false);
			OptionBuilder.Config(DbOptions.QueryEvaluation, typeof(PushdownEvaluator));
			OptionBuilder.Config(DbOptions.CheckingReferencedViews, new string[] { "BEGINSWITH" });
			OptionBuilder.Config(DbOptions.TABLE_UNSUPPORTED_CREATEDDL, new string[] { "Access Requests" });
			OptionBuilder.Config(DbOptions.PRINTVALID_PROPERTIES, new string[] { "URL", "User", "SharePointEdition" });
			OptionBuilder.Config(DbOptions.UseNewHttpApi, true);
			OptionBuilder.Config(DbOptions.ADDED_TABLES, new string[] { "CreateSchema.RSB" });
			OptionBuilder.Config(DbOptions.SQLCapabilityCriteria, "Full");

			// Each line passes an operation name and the type that handles it. The names under the
			// REST prefix form a set separate from the earlier ones.
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.EXECUTEOPERATION", typeof(SharePointOperationDispatcher));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.CREATESCHEMA", typeof(SchemaGenerator));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.GETVALIDTERMS", typeof(TermValidator));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.EXECUTESELECT", typeof(VersionViewRouter));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.EXECUTEINSERT", typeof(InsertListItemOperation));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.EXECUTEUPDATE", typeof(UpdateCommand));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.EXECUTEDELETE", typeof(DeleteItemsOperation));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.SYSCOLUMNS", typeof(ColumnMetadataReader));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.SYSTABLES", typeof(TableListReader));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.EXECUTEVIEWOP", typeof(ViewCommand));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.UPLOADDOCUMENT", typeof(FileUploadHandler));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.DOWNLOADDOCUMENT", typeof(DownloadDocumentOperation));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.COPYDOCUMENT", typeof(CopyDocumentOperation));
			OperationTypes.N("MELMETRO.SHAREPOINTADOOPS.LISTMEMBERS", typeof(RoleAssignmentReader));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.EXECUTEOPERATION", typeof(OperationDispatcher));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.TESTCONNECTION", typeof(SiteRetryHandler));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.LISTTABLES", typeof(ListTableLoader));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.LISTCOLUMNS", typeof(TableMetadataBuilder));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.EXECUTESEARCH", typeof(SelectQueryHandler));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.EXECUTEINSERT", typeof(OAuthHandler));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.EXECUTEUPDATE", typeof(BatchUpdateHandler));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.EXECUTEDELETE", typeof(ApiUrlHandler));
			OperationTypes.N("MELMETRO.SHAREPOINTRESTADOOPS.GETADMINOAUTHAUTHORIZATIONURL", typeof(AdminAuthHandler));

			// The dialect processor is registered with SqlParser once, during type initialization,
			// for every later parse.
			SqlParser.RegisterDialectProcessor(new SharePointDialectProcessor());
		}
	}
}

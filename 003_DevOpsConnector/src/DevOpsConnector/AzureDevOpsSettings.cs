/*
 * Holds the connector's static configuration. The static constructor builds sharedOptions from
 * ApplyCommonOptions plus REST-specific settings. It then fills OperationTypes, which maps
 * upper-case operation keys to handler types: one group for REST operations, one for analytics
 * operations, and COREOPS.CREATESCHEMA. ProviderOptions also calls ApplyCommonOptions to build the
 * analytics schema's options, so a change there affects both option sets. CreateDataAccess decides
 * from the connection's schema property whether to pass a SliceReader.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector
{
    internal class AzureDevOpsSettings
    {
        /// <summary>
        /// Filled once by the static constructor; for example, the key
        /// MELMETRO.ANALYTICSADOOPS.LISTVIEWS gives AnalyticsListViewsCommand.
        /// </summary>
        public static CacheDictionary<string, System.Type> OperationTypes = new CacheDictionary<string, System.Type>();

        /// <summary>
        /// Starts null and is not assigned anywhere in this class.
        /// </summary>
        public static CacheDictionary<string, System.Type> typeCache = null;

        public static EvdeFen.Sql.DbOptionBuilder sharedOptions;

        static AzureDevOpsSettings()
        {
            sharedOptions = new EvdeFen.Sql.DbOptionBuilder();
            // Common options go in first, and the REST-only settings below are added afterwards on
            // the same builder.
            AzureDevOpsSettings.ApplyCommonOptions(sharedOptions);
            sharedOptions.Config((EvdeFen.Sql.DbOptions)80, new string[1]
            {
                "yyyy-MM-dd'T'HH:mm:ss.fffzzzZ"
            });
            // REST queries are evaluated through ServiceDataSource; ProviderOptions sets
            // AnalyticsQueryEvaluation for the analytics schema instead.
            sharedOptions.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(ServiceDataSource));
            // Eight last-change column names, passed as one list.
            sharedOptions.Config((EvdeFen.Sql.DbOptions)101, new string[8]
            {
                "LastChangedOn",
                "LastChangedDate",
                "UpdatedDate",
                "LastUpdateTime",
                "LastModifiedDate",
                "ModifiedOn",
                "LastModifiedOn",
                "LastUpdatedDate"
            });
            sharedOptions.Config(EvdeFen.Sql.DbOptions.AllowUpdatesWithoutKey, true);
            sharedOptions.Config(EvdeFen.Sql.DbOptions.BatchOperationMode, "General");
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.EXECUTEOPERATION", typeof(OperationRouter));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.SELECT", typeof(SelectCommand));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.INSERT", typeof(PullRequestReviewersCommand));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.UPDATE", typeof(UpdateCommand));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.DELETE", typeof(WikiPageRequest));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.TESTCONNECTION", typeof(TestConnectionCommand));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.LISTCOLUMNS", typeof(ListColumnsCommand));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.LISTVIEWS", typeof(ListViewsCommand));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.LISTTABLES", typeof(ListTablesCommand));
            OperationTypes.c("MELMETRO.AZUREDEVOPSADOOPS.LISTTABLECOLUMNS", typeof(TableColumnsCommand));
            OperationTypes.c("COREOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
            OperationTypes.c("MELMETRO.ANALYTICSADOOPS.TESTCONNECTION", typeof(AnalyticsTestConnectionCommand));
            OperationTypes.c("MELMETRO.ANALYTICSADOOPS.LISTVIEWS", typeof(AnalyticsListViewsCommand));
            OperationTypes.c("MELMETRO.ANALYTICSADOOPS.LISTCOLUMNS", typeof(AnalyticsListColumnsCommand));
            OperationTypes.c("MELMETRO.ANALYTICSADOOPS.EXECUTESEARCH", typeof(ExecuteSearchCommand));
        }

        public static void ApplyCommonOptions(EvdeFen.Sql.DbOptionBuilder builder)
        {
            builder.Config(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, true);
            builder.Config(EvdeFen.Sql.DbOptions.HasEmbeddedOAuthToken, true);
            builder.Config(EvdeFen.Sql.DbOptions.UseOAuth, "*");
            builder.Config(EvdeFen.Sql.DbOptions.AllowMultipleSchemas, "true");
            builder.Config(EvdeFen.Sql.DbOptions.NormalizationOptions, EvdeFen.Sql.NormalizationOption.DEFAULT_NORMALIZATIONS);
            builder.Config(EvdeFen.Sql.DbOptions.SQLCapabilityCriteria, QueryEvaluator.NoFormulaCriteria);
            builder.Config(EvdeFen.Sql.DbOptions.ProviderOptionsExtensionClass, typeof(ProviderOptions));
            // Pairs OLAPType, Dimension and Heirarchy with the column metadata names that
            // AnalyticsListColumnsCommand.AddOlapMetadata writes.
            builder.Config((EvdeFen.Sql.DbOptions)30, new string[3]
            {
                "OLAPType=OLAPType",
                "Dimension=DIMENSION_UNIQUE_NAME",
                "Heirarchy=HIERARCHY_UNIQUE_NAME"
            });
        }

        public static EvdeFen.Sql.IDataAccess CreateDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.DataAccessOptions options)
        {
            // A SliceReader is created only when StringUtil.yr matches the schema property with
            // REST; for any other schema, null is passed to ContextStore.n.
            return ContextStore.n(connection, options, StringUtil.yr(connection.GetConnectionProperty("schema"), "REST") ? new SliceReader(connection, null) : null);
        }
    }
}

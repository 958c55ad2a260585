/*
 * Holds the provider's static configuration: a DbOptionBuilder filled with dates, OAuth, schema,
 * replication and query-handling settings, and a map from operation command names to the classes
 * that carry them out. The static constructor fills both before first use. GetMappedInstance picks
 * the data access chain for a connection, going to the V3 path when the schema property is
 * hubspotv3 and otherwise building a stack of wrappers around a RestDataAccess.
 */
using System;
using EvdeFen.Sql;

namespace dho210N
{
    class HubSpotMappings
    {
        /// <summary>
        /// Keyed by command name; the hubspot and hubspotv3 prefixes map to separate operation
        /// classes, and the create-schema command is shared.
        /// </summary>
        public static HashMap<string, Type> Operations = new HashMap<string, Type>();
        /// <summary>
        /// Left null here; nothing in this class fills it.
        /// </summary>
        public static HashMap<string, Type> CustomOperations = null;

        public static DbOptionBuilder Options = new DbOptionBuilder();
        static HubSpotMappings()
        {
            // Dates are listed as the formats the provider accepts for date values.
            Options.Config(DbOptions.Dates, new string[]
            {
                "UNIXMILIS",
                "TICKS",
                "dd/MM/yyyy"
            });
            Options.Config(DbOptions.UseOAuth, "*");
            Options.Config(DbOptions.HasEmbeddedOAuthToken, true);
            Options.Config(DbOptions.ExtraUrlParameters, new string[] { "ExtraUrlParameters" });
            // Each entry is a table name, "=", then one or more column names separated by
            // semicolons, e.g. Contacts can be checked on "Last Modified Date" or
            // lastmodifieddate.
            Options.Config(DbOptions.TimeCheckColumns, new string[]
            {
                "BlogAuthors=UpdatedAt",
                "BlogPosts=UpdatedAt",
                "Blogs=CreatedAt",
                "BlogTopics=CreatedAt",
                "Comments=CreatedAt",
                "Companies=Last Modified Date;hs_lastmodifieddate",
                "Contacts=Last Modified Date;lastmodifieddate",
                "Deals=Last Modified Date;hs_lastmodifieddate",
                "Domains=CreatedAt",
                "EmailCampaigns=LastUpdatedTime",
                "EmailCampaignEvents=CreatedAt",
                "Engagements=UpdatedAt",
                "Files=CreatedAt",
                "Folders=CreatedAt",
                "Pages=UpdatedAt",
                "SocialMediaMessages=TriggerAt",
                "UrlMappings=UpdatedAt"
            });
            // Only these three tables are listed for property use.
            Options.Config(DbOptions.TablesPropertiesUse, new string[]
            {
                "Companies",
                "Engagements",
                "Deals"
            });
            Options.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
            Options.Config(DbOptions.QuerySlicer, typeof(HubSpotQuerySlicer));
            Options.Config(DbOptions.SQLCapabilityCriteria, SqlCapabilities.Default);
            Options.Config(DbOptions.QueryEvaluation, typeof(HubSpotQueryEvaluator));
            Options.Config(DbOptions.ApiKeyProperties, new string[] { "ApiKey" });
            // Points the option system at HubSpotCapabilities, which decides the bulk operations
            // per table.
            Options.Config(DbOptions.CustomizedCapabilities, typeof(HubSpotCapabilities));
            Options.Config(DbOptions.AllowMultipleSchemas, true);
            Options.Config(DbOptions.SchemaProperties, new string[] { "Schema" });
            Options.Config(DbOptions.IsBulkModeSupport, false);
            Options.Config(DbOptions.ExpandAsteriskColumn, false);
            Options.Config(DbOptions.DDLFileProperties, new string[] { "CreateSchema.RSB" });
            Options.Config(DbOptions.DESTECUBE_TO_MDSCHEMA_MAP, new string[] { "OLAPType=OLAPType", "Dimension=DIMENSION_NAME", "Heirarchy=HIERARCHY_NAME" });
            // HubSpotOptionsExtension registers the per-provider option sets for hubspot and
            // hubspotv3.
            Options.Config(DbOptions.ProviderOptionsExtensionClass, typeof(HubSpotOptionsExtension));

            Operations.add("MELMETRO.HUBSPOTADOOPS.SELECT", typeof(HubSpotSelectOperation));
            Operations.add("MELMETRO.HUBSPOTADOOPS.INSERT", typeof(HubSpotInsertOperation));
            Operations.add("MELMETRO.HUBSPOTADOOPS.UPDATE", typeof(HubSpotUpdateOperation));
            Operations.add("MELMETRO.HUBSPOTADOOPS.DELETE", typeof(HubSpotDeleteOperation));
            Operations.add("MELMETRO.HUBSPOTADOOPS.EXECUTEOPERATION", typeof(HubSpotExecuteOperation));
            Operations.add("MELMETRO.HUBSPOTADOOPS.TESTCONNECTION", typeof(HubSpotTestConnectionOperation));
            Operations.add("MELMETRO.HUBSPOTADOOPS.LISTCOLUMNS", typeof(HubSpotListColumnsOperation));
            Operations.add("MELMETRO.HUBSPOTADOOPS.LISTTABLES", typeof(HubSpotListTablesOperation));
            Operations.add("COREOPS.CREATESCHEMA", typeof(CreateSchemaOperation));
            Operations.add("MELMETRO.HUBSPOTV3ADOOPS.EXECUTEOPERATION", typeof(HubSpotV3ExecuteOperation));
            Operations.add("MELMETRO.HUBSPOTV3ADOOPS.SELECT", typeof(HubSpotV3SelectOperation));
            Operations.add("MELMETRO.HUBSPOTV3ADOOPS.INSERT", typeof(HubSpotV3InsertOperation));
            Operations.add("MELMETRO.HUBSPOTV3ADOOPS.UPDATE", typeof(HubSpotV3UpdateOperation));
            Operations.add("MELMETRO.HUBSPOTV3ADOOPS.DELETE", typeof(HubSpotV3DeleteOperation));
            Operations.add("MELMETRO.HUBSPOTV3ADOOPS.TESTCONNECTION", typeof(HubSpotV3TestConnectionOperation));
            Operations.add("MELMETRO.HUBSPOTV3ADOOPS.LISTCOLUMNS", typeof(HubSpotV3ListColumnsOperation));
            Operations.add("MELMETRO.HUBSPOTV3ADOOPS.LISTTABLES", typeof(HubSpotV3ListTablesOperation));
        }


        /// <summary>
        /// The schema property is compared case-insensitively, so "HubSpotV3" also takes the V3
        /// path.
        /// </summary>
        public static EvdeFen.Sql.IDataAccess GetMappedInstance(EvdeFen.Sql.IDataConnection conn, EvdeFen.Sql.DataAccessOptions options)
        {
            string schema = conn.GetConnectionProperty("schema");
            if (Utils.EqualsIgnoreCase(schema, "hubspotv3"))
            {
                // hubspotv3

                return HubSpotV3DataAccess.GetMappedInstance(conn, options, null);
            }
            else
            {
                // EnhancedQuery builds the longer chain: Rest, Join, Aggregate, Filter, Override,
                // then HubSpotDataAccess on the outside, each wrapper built around the previous
                // one. Other options get Rest, Join, Aggregate and Filter only.
                if (options == EvdeFen.Sql.DataAccessOptions.EnhancedQuery)
                {
                    // hubspot
                    EvdeFen.Sql.IDataAccess baseAccess = new RestDataAccess(conn, null);
                    EvdeFen.Sql.IDataAccess joinAccess = new JoinDataAccess(conn, baseAccess);
                    EvdeFen.Sql.IDataAccess aggregateAccess = new AggregateDataAccess(conn, joinAccess);
                    EvdeFen.Sql.IDataAccess filteredAccess = new FilterDataAccess(conn, aggregateAccess);
                    EvdeFen.Sql.IDataAccess overrideAccess = new OverrideDataAccess(conn, filteredAccess);
                    return new HubSpotDataAccess(conn, overrideAccess);
                }
                EvdeFen.Sql.IDataAccess baseAccess2 = new RestDataAccess(conn, null);
                EvdeFen.Sql.IDataAccess joinAccess2 = new JoinDataAccess(conn, baseAccess2);
                EvdeFen.Sql.IDataAccess aggregateAccess2 = new AggregateDataAccess(conn, joinAccess2);
                return new FilterDataAccess(conn, aggregateAccess2);
            }
        }



    }
}

/*
 * Registers the option sets for the two provider names, hubspot and hubspotv3, through
 * InitializeConfiguration. The hubspot set mirrors much of HubSpotMappings.Options and adds
 * replication time check columns, while the v3 set turns on bulk mode and asterisk expansion, uses
 * a single date format, its own query evaluator and no query slicer. GetMetaDataTablesSchemaName
 * reports the connection's schema property for metadata tables.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;
namespace dho210N
{
    class HubSpotOptionsExtension : ProviderOptionsExtension
    {
        public override void Initialize()
        {
            DbOptionBuilder builder = new DbOptionBuilder();

            builder.Config(DbOptions.AllowMultipleSchemas, true);

            builder.Config(DbOptions.HasEmbeddedOAuthToken, true);
            builder.Config(DbOptions.UseOAuth, "*");
            builder.Config(DbOptions.ApiKeyProperties, new string[] { "ApiKey" });
            builder.Config(DbOptions.ExtraUrlParameters, new string[] { "ExtraUrlParameters" });
            builder.Config(DbOptions.SchemaProperties, new string[] { "Schema" });
            builder.Config(DbOptions.Dates, new string[] {
                "UNIXMILIS",
                "TICKS",
                "dd/MM/yyyy"
            });
            builder.Config(DbOptions.IsBulkModeSupport, false);
            builder.Config(DbOptions.ExpandAsteriskColumn, false);
            builder.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
            builder.Config(DbOptions.SQLCapabilityCriteria, SqlCapabilities.Default);
            builder.Config(DbOptions.QueryEvaluation, typeof(HubSpotQueryEvaluator));
            builder.Config(DbOptions.QuerySlicer, typeof(HubSpotQuerySlicer));
            builder.Config(DbOptions.TablesPropertiesUse, new string[] { "Companies", "Engagements", "Deals" });
            builder.Config(DbOptions.SchemaProperty, "Schema");
            // Replication columns for hubspot come from the helper below and match the
            // TimeCheckColumns entries in HubSpotMappings.
            builder.Config(DbOptions.ReplicationTimeCheckColumns, GetNewReplicationTimeCheckColumns());
            InitializeConfiguration("hubspot", builder);

            // The v3 set is built separately; a setting left out here is not copied from the
            // hubspot set above.
            DbOptionBuilder builderv3 = new DbOptionBuilder();
            builderv3.Config(DbOptions.AllowMultipleSchemas, true);
            builderv3.Config(DbOptions.HasEmbeddedOAuthToken, true);
            builderv3.Config(DbOptions.UseOAuth, "*");
            builderv3.Config(DbOptions.ApiKeyProperties, new string[] { "ApiKey" });
            builderv3.Config(DbOptions.PseudoColumns, new String[0]);
            builderv3.Config(DbOptions.SchemaProperties, new string[] { "Schema" });
            builderv3.Config(DbOptions.Dates, new string[] { "yyyy-MM-dd HH:mm:ss" });
            builderv3.Config(DbOptions.IsBulkModeSupport, true);
            builderv3.Config(DbOptions.ExpandAsteriskColumn, true);
            builderv3.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
            builderv3.Config(DbOptions.SQLCapabilityCriteria, SqlCapabilities.Default);
            builderv3.Config(DbOptions.QueryEvaluation, typeof(HubSpotV3QueryEvaluator));
            // Query slicing and the initial-replicate interval setting are explicitly set to null
            // for v3.
            builderv3.Config(DbOptions.QuerySlicer, null);
            builderv3.Config(DbOptions.IgnoreIntervalsOnInitialReplicate, null);
            builderv3.Config(DbOptions.ReplicationTimeCheckColumns, GetNewReplicationTimeCheckColumnsV3());
            builderv3.Config(DbOptions.SchemaProperty, "Schema");
            InitializeConfiguration("hubspotv3", builderv3);
        }

        // List of table that can be replicated
        private string[] GetNewReplicationTimeCheckColumns()
        {
            String[] replicationTimestampColumns = new String[] {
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
            };
            return replicationTimestampColumns;
        }
        private string[] GetNewReplicationTimeCheckColumnsV3()
        {
            // Each v3 table lists three spellings of its modified-date column, separated by
            // semicolons.
            String[] replicationTimestampColumns = new String[] {
                "Contacts=Last Modified Date;Last_Modified_Date;lastmodifieddate",
                "Companies=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Products=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Quotes=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "LineItems=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Tickets=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate",
                "Deals=Last Modified Date;Last_Modified_Date;hs_lastmodifieddate"
            };
            return replicationTimestampColumns;
        }

        /// <summary>
        /// Uses the same schema connection property that HubSpotMappings.GetMappedInstance reads to
        /// choose between hubspot and hubspotv3.
        /// </summary>
        protected internal override string GetMetaDataTablesSchemaName()
        {
            return Utils.Normalize(GetDataConnection().GetConnectionProperty("schema"));
        }
    }
}

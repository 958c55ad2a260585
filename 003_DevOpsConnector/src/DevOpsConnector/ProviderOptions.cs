/*
 * Registers a separate option set under the name analytics. It holds the common options, a Tables,
 * Views and Columns list, and AnalyticsQueryEvaluation in place of the ServiceDataSource used by
 * sharedOptions.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal class ProviderOptions : SchemaOptionsExtension
    {
        public override void Initialize()
        {
            EvdeFen.Sql.DbOptionBuilder builder = new EvdeFen.Sql.DbOptionBuilder();
            AzureDevOpsSettings.ApplyCommonOptions(builder);
            builder.Config((EvdeFen.Sql.DbOptions)89, new string[3]
            {
                "Tables",
                "Views",
                "Columns"
            });
            builder.Config(EvdeFen.Sql.DbOptions.QueryEvaluation, typeof(AnalyticsQueryEvaluation));
            y("analytics", builder);
        }

        protected internal override string GetDefaultSchema()
        {
            // The result is lower-cased, in line with the lower-case analytics key registered in
            // Initialize.
            return StringUtil.yG(GetConnection().GetConnectionProperty("schema"), "REST").ToLower();
        }
    }
}

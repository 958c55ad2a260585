/*
 * Registers two named option sets, "odatav2" and "odatav1", and reports which one a connection
 * uses through its "schema" property. Both sets share the normalization, date format,
 * multiple-schema, extra-column, metadata cache, cache key, XAuth and OAuth settings. v2 adds
 * parent-key slicing, query evaluation rules, client paging and bulk support. v1 adds only the new
 * result-set policy.
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class ProviderOptionsExtension : ProviderOptionsExtensionBase {
    public override void Initialize() {
        DbOptionBuilder v2Options = new DbOptionBuilder();
        v2Options.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
        // There are three accepted shapes: a timestamp with fractional seconds and offset, a
        // timestamp without either, and a date alone.
        v2Options.Config(DbOptions.DateTimeFormats, "yyyy-MM-dd'T'HH:mm:ss.fffzzz", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd");
        v2Options.Config(DbOptions.AllowMultipleSchemas, true);
        v2Options.Config(DbOptions.AllowListExtraColumns, true);
        v2Options.Config(DbOptions.CachedMetadataTables, "Tables", "Views", "Columns");
        v2Options.Config(DbOptions.MetadataCacheKeyProperties, "URL", "User");
        v2Options.Config(DbOptions.XAuthProperties, "User,Password");
        v2Options.Config(DbOptions.UseOAuth, "*");
        v2Options.Config(DbOptions.QuerySlicer, typeof(ParentKeySlicer));
        v2Options.Config(DbOptions.QueryEvaluation, typeof(QueryEvaluationRules));
        v2Options.Config(DbOptions.ClientPagingMode, true);
        v2Options.Config(DbOptions.IsBulkModeSupport, true);
        v2Options.Config(DbOptions.CustomizedCapabilities, typeof(BulkOperationRules));
        this.H("odatav2", v2Options);
        DbOptionBuilder v1Options = new DbOptionBuilder();
        v1Options.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
        v1Options.Config(DbOptions.DateTimeFormats, "yyyy-MM-dd'T'HH:mm:ss.fffzzz", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd");
        v1Options.Config(DbOptions.AllowMultipleSchemas, true);
        v1Options.Config(DbOptions.AllowListExtraColumns, true);
        v1Options.Config(DbOptions.CachedMetadataTables, "Tables", "Views", "Columns");
        v1Options.Config(DbOptions.MetadataCacheKeyProperties, "URL", "User");
        // This is the only option in the v1 set that the v2 set lacks.
        v1Options.Config(DbOptions.UseNewResultSetPolicy, true);
        v1Options.Config(DbOptions.XAuthProperties, "User,Password");
        v1Options.Config(DbOptions.UseOAuth, "*");
        this.H("odatav1", v1Options);
    }
    protected internal override string PS() {
        // Bc.hg is applied to the raw "schema" connection property. TestConnectionOperation reads
        // a "schema" attribute and compares it with "odataV1".
        string schema = Bc.hg(this.GetDataConnection().GetConnectionProperty("schema"));
        return schema;
    }
}
}

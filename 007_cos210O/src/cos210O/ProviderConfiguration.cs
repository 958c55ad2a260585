/*
 * Static registry for the provider. It maps procedure names to the operation types that run them,
 * holds a default option set, and creates data access objects. The static constructor fills all of
 * this once, before the class is first used.
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class ProviderConfiguration {
    /// <summary>
    /// Thirteen name-to-type entries, all added in the static constructor. Every key is upper-case
    /// and shares one dotted prefix.
    /// </summary>
    public static gcY<string, System.Type> U;
    /// <summary>
    /// Set to null in the static constructor and not filled anywhere in this class.
    /// </summary>
    public static gcY<string, System.Type> b;
    /// <summary>
    /// Unlike the odatav2 set in ProviderOptionsExtension, this has no slicer, paging or bulk
    /// settings, and unlike odatav1 it has no new result-set policy.
    /// </summary>
    public static DbOptionBuilder f;

    /// <summary>
    /// The options go to RestDataAccess.a unchanged, and ForeignKeyDataAccess gets null as its
    /// second argument.
    /// </summary>
    public static IDataAccess E(IDataConnection connection, DataAccessOptions options) {
        // Every data access wraps the connection in an ForeignKeyDataAccess instance.
        IDataAccess access = RestDataAccess.a(connection, options, new ForeignKeyDataAccess(connection, null));
        return access;
    }
    static ProviderConfiguration()
    {
        U = new gcY<string, System.Type>();
        b = null;
        // These default options copy the shared part of the per-schema sets and add ProviderOptionsExtension as the
        // provider extension, so changes to one may need to go into both.
        f = new DbOptionBuilder();
        f.Config(DbOptions.NormalizationOptions, NormalizationOption.DEFAULT_NORMALIZATIONS);
        f.Config(DbOptions.DateTimeFormats, "yyyy-MM-dd'T'HH:mm:ss.fffzzz", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd");
        f.Config(DbOptions.AllowMultipleSchemas, true);
        f.Config(DbOptions.AllowListExtraColumns, true);
        f.Config(DbOptions.CachedMetadataTables, "Tables", "Views", "Columns");
        f.Config(DbOptions.MetadataCacheKeyProperties, "URL", "User");
        f.Config(DbOptions.XAuthProperties, "User,Password");
        f.Config(DbOptions.UseOAuth, "*");
        f.Config(DbOptions.ProviderOptionsExtensionClass, typeof(ProviderOptionsExtension));
        U.T("MELMETRO.MSPROJECTADOOPS.EXECUTEOPERATION", typeof(ProjectActionOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.PROJECTTESTCONNECTION", typeof(TestConnectionOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.EXECUTESEARCH", typeof(SearchOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.EXECUTEUPDATE", typeof(UpdateOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.EXECUTEINSERT", typeof(InsertOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.EXECUTEDELETE", typeof(DeleteOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.GETONLINECOOKIE", typeof(OnlineCookieOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.PROJECTLISTCOLUMNS", typeof(ListColumnsOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.PROJECTLISTTABLES", typeof(ListTablesOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.PROJECTLISTVIEWS", typeof(ListViewsOperation));
        // The three ODATAV1 names send search, column listing and view listing to separate V1
        // classes. Table listing and the write operations have no V1 entry.
        U.T("MELMETRO.MSPROJECTADOOPS.ODATAV1EXECUTESEARCH", typeof(ODataV1SearchOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.ODATAV1LISTCOLUMNS", typeof(ODataV1ListColumnsOperation));
        U.T("MELMETRO.MSPROJECTADOOPS.ODATAV1LISTVIEWS", typeof(ODataV1ListViewsOperation));
    }
}
}

/*
 * Holds a fixed set of text keys, one per static field, each spelled exactly like the field that
 * holds it. The class has no methods and no other state, so other code reads these fields as
 * shared constants. Because the fields are static readonly rather than const, callers read the
 * value at run time instead of copying it in when compiled.
 */
namespace HubSpotProvider
{
    internal sealed class DataSourceInformationColumnNames
    {
        /// <summary>
        /// Every value matches its field name character for character, and all 36 values differ. If
        /// a value is edited, it drifts from its field name, and code that holds the old text stops
        /// matching.
        /// </summary>
        internal static readonly string CompositeIdentifierSeparatorPattern = "CompositeIdentifierSeparatorPattern";
        internal static readonly string DataSourceProductName = "DataSourceProductName";
        internal static readonly string DataSourceProductVersion = "DataSourceProductVersion";
        internal static readonly string DataSourceProductVersionNormalized = "DataSourceProductVersionNormalized";
        internal static readonly string GroupByBehavior = "GroupByBehavior";
        internal static readonly string IdentifierPattern = "IdentifierPattern";
        internal static readonly string IdentifierCase = "IdentifierCase";
        internal static readonly string OrderByColumnsInSelect = "OrderByColumnsInSelect";
        internal static readonly string ParameterMarkerFormat = "ParameterMarkerFormat";
        internal static readonly string ParameterMarkerPattern = "ParameterMarkerPattern";
        internal static readonly string ParameterNameMaxLength = "ParameterNameMaxLength";
        internal static readonly string ParameterNamePattern = "ParameterNamePattern";
        internal static readonly string QuotedIdentifierPattern = "QuotedIdentifierPattern";
        internal static readonly string QuotedIdentifierCase = "QuotedIdentifierCase";
        internal static readonly string StatementSeparatorPattern = "StatementSeparatorPattern";
        internal static readonly string StringLiteralPattern = "StringLiteralPattern";
        internal static readonly string SupportedJoinOperators = "SupportedJoinOperators";
        internal static readonly string IdentifierCloseQuote = "IdentifierCloseQuote";
        internal static readonly string IdentifierOpenQuote = "IdentifierOpenQuote";
        internal static readonly string SupportsQuotedIdentifierParts = "SupportsQuotedIdentifierParts";
        /// <summary>
        /// Casing is part of the key. This one ends in Sql while SupportsVerifySQL below ends in
        /// SQL, and an ordinal comparison treats those spellings as different strings.
        /// </summary>
        internal static readonly string SupportsAnsi92Sql = "SupportsAnsi92Sql";
        internal static readonly string ParameterPrefix = "ParameterPrefix";
        internal static readonly string ParameterPrefixInName = "ParameterPrefixInName";
        internal static readonly string SupportsVerifySQL = "SupportsVerifySQL";
        internal static readonly string TableSupported = "TableSupported";
        internal static readonly string ViewSupported = "ViewSupported";
        internal static readonly string UserSupported = "UserSupported";
        internal static readonly string SchemaSupported = "SchemaSupported";
        internal static readonly string CatalogSupported = "CatalogSupported";
        internal static readonly string QuotedIdentifierPartsStorageCase = "QuotedIdentifierPartsStorageCase";
        internal static readonly string CatalogSupportedInDml = "CatalogSupportedInDml";
        internal static readonly string IdentifierPartsCaseSensitive = "IdentifierPartsCaseSensitive";
        internal static readonly string QuotedIdentifierPartsCaseSensitive = "QuotedIdentifierPartsCaseSensitive";
        internal static readonly string SchemaSupportedInDml = "SchemaSupportedInDml";
        /// <summary>
        /// DataSourceProduct and DataSourceVersion are separate keys from DataSourceProductName and
        /// DataSourceProductVersion above. They share a prefix but not their full text, so one
        /// cannot stand in for another.
        /// </summary>
        internal static readonly string DataSourceProduct = "DataSourceProduct";
        internal static readonly string DataSourceVersion = "DataSourceVersion";
    }
}

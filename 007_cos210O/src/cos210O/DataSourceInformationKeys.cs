/*
 * Defines a fixed set of string keys that name data source capabilities, such as identifier
 * quoting, parameter markers, identifier case handling and which object kinds are supported. Each
 * value is exactly its field's name, so the key used in code and the text it stores never differ.
 */
using System;
using System.Data.Common;
using cos210O;

namespace cos210O {
    /// <summary>
    /// Sealed and internal, so the keys are reachable only inside this assembly and the class
    /// cannot be extended; callers read the static fields directly rather than through an instance.
    /// </summary>
    internal sealed class DataSourceInformationKeys {
        /// <summary>
        /// An instance carries no state, since every other member is static.
        /// </summary>
        public DataSourceInformationKeys() { }

        #region internal static

        // compositeidentifierseparatorpattern
        internal static readonly String CompositeIdentifierSeparatorPattern = ("CompositeIdentifierSeparatorPattern");

        // dataproduct
        internal static readonly String DataSourceProductName = ("DataSourceProductName");

        //dataproductversion
        internal static readonly String DataSourceProductVersion = ("DataSourceProductVersion");

        // dataproductversionnormalized
        internal static readonly String DataSourceProductVersionNormalized = ("DataSourceProductVersionNormalized");

        // groupbybehavior
        internal static readonly String GroupByBehavior = ("GroupByBehavior");

        // identifierpattern
        internal static readonly String IdentifierPattern = ("IdentifierPattern");

        // identifiercase
        internal static readonly String IdentifierCase = ("IdentifierCase");

        // orderbycolumnsinselect
        internal static readonly String OrderByColumnsInSelect = ("OrderByColumnsInSelect");

        // parametermarkerformat
        internal static readonly String ParameterMarkerFormat = ("ParameterMarkerFormat");

        // parametermarkerpattern
        internal static readonly String ParameterMarkerPattern = ("ParameterMarkerPattern");

        // parameternamemaxlength
        internal static readonly String ParameterNameMaxLength = ("ParameterNameMaxLength");

        // parameternamepattern
        internal static readonly String ParameterNamePattern = ("ParameterNamePattern");

        // quotedidentifierpattern
        internal static readonly String QuotedIdentifierPattern = ("QuotedIdentifierPattern");

        // quotedidentifiercase
        internal static readonly String QuotedIdentifierCase = ("QuotedIdentifierCase");

        // statementseparatorpattern
        internal static readonly String StatementSeparatorPattern = ("StatementSeparatorPattern");

        // stringliteralpattern
        internal static readonly String StringLiteralPattern = ("StringLiteralPattern");

        // supportedjoinoperators
        internal static readonly String SupportedJoinOperators = ("SupportedJoinOperators");

        /// <summary>
        /// These fields are static readonly rather than const, so they cannot be used as switch
        /// case labels or attribute arguments.
        /// </summary>
        internal static readonly String IdentifierCloseQuote = ("IdentifierCloseQuote");
        internal static readonly String IdentifierOpenQuote = ("IdentifierOpenQuote");
        internal static readonly String SupportsQuotedIdentifierParts = ("SupportsQuotedIdentifierParts");
        internal static readonly String SupportsAnsi92Sql = ("SupportsAnsi92Sql");
        internal static readonly String ParameterPrefix = ("ParameterPrefix");
        internal static readonly String ParameterPrefixInName = ("ParameterPrefixInName");
        /// <summary>
        /// The stored text keeps the upper-case SQL, so a case-sensitive lookup must use exactly
        /// this casing.
        /// </summary>
        internal static readonly String SupportsVerifySQL = ("SupportsVerifySQL");
        /// <summary>
        /// TableSupported through CatalogSupported form a group of per-object-kind keys for tables,
        /// views, users, schemas and catalogs.
        /// </summary>
        internal static readonly String TableSupported = ("TableSupported");
        internal static readonly String ViewSupported = ("ViewSupported");
        internal static readonly String UserSupported = ("UserSupported");
        internal static readonly String SchemaSupported = ("SchemaSupported");
        internal static readonly String CatalogSupported = ("CatalogSupported");
        internal static readonly String QuotedIdentifierPartsStorageCase = ("QuotedIdentifierPartsStorageCase");

        // schema/catalog supported in dml;
        internal static readonly String CatalogSupportedInDml = ("CatalogSupportedInDml");

        // sensitive or not;
        internal static readonly String IdentifierPartsCaseSensitive = ("IdentifierPartsCaseSensitive");
        /// <summary>
        /// Separate from IdentifierPartsCaseSensitive, so quoted and unquoted identifier parts can
        /// report different case sensitivity.
        /// </summary>
        internal static readonly String QuotedIdentifierPartsCaseSensitive = ("QuotedIdentifierPartsCaseSensitive");
        internal static readonly String SchemaSupportedInDml = ("SchemaSupportedInDml");
        /// <summary>
        /// DataSourceProduct and DataSourceVersion store different text from DataSourceProductName
        /// and DataSourceProductVersion, so they are separate keys, not aliases; a value stored
        /// under one is not found under the other.
        /// </summary>
        internal static readonly String DataSourceProduct = ("DataSourceProduct");
        internal static readonly String DataSourceVersion = ("DataSourceVersion");
        #endregion
    }
}

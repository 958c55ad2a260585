/*
 * Holds a fixed set of string keys for naming data-source metadata entries. Each key is a static
 * readonly field, and every value except one spells its field's name exactly. The class has no
 * instance state and no methods, and callers read the fields directly. Because a lookup matches on
 * the stored string, the value's exact spelling matters, not the field name.
 */
using System.Resources;
using System.Data.Common;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Transactions;
using System.Runtime.CompilerServices;
using System.Runtime;
using System.Security.Permissions;
using System.Resources.Tools;

namespace ConnectorMetadata {
    internal sealed class DataSourceInfoKeys {
        /// <summary>
        /// Does nothing, since every member is static and an instance has no data of its own.
        /// </summary>
        public DataSourceInfoKeys() {
        }

        /// <summary>
        /// Static readonly fields are set once when the class is first used and cannot be
        /// reassigned afterwards. Each value below repeats its field name unless a comment says
        /// otherwise.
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
        internal static readonly string SupportsAnsi92Sql = "SupportsAnsi92Sql";
        internal static readonly string ParameterPrefix = "ParameterPrefix";
        internal static readonly string ParameterPrefixInName = "ParameterPrefixInName";
        /// <summary>
        /// This is the one value that differs from its field name: it ends in uppercase SQL, while
        /// the field ends in Sql. Any string comparison against this key must use the value's
        /// casing.
        /// </summary>
        internal static readonly string SupportsVerifySql = "SupportsVerifySQL";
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
        /// These two keys are distinct from DataSourceProductName and DataSourceProductVersion
        /// above. Nothing here links the pairs, so each key matches only its own entry.
        /// </summary>
        internal static readonly string DataSourceProduct = "DataSourceProduct";
        internal static readonly string DataSourceVersion = "DataSourceVersion";
    }
}

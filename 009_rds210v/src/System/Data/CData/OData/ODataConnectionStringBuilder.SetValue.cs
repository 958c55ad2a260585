/*
 * Helpers for the connection string builder: one builds the exception for an unsupported keyword,
 * the other stores each value in the base keyword table as text.
 */
using System.Drawing.Design;
using System.Data.Common;


namespace System.Data.CData.OData
{
  /// <include file='CData.OData_ODataConnectionStringBuilder.xml' path='docs/ODataConnectionStringBuilder/Class[@name="ODataConnectionStringBuilder"]/overview/*' />
  public partial class ODataConnectionStringBuilder : DbConnectionStringBuilder {
    /// <include file='CData.OData_ODataConnectionStringBuilder.xml' path='docs/ODataConnectionStringBuilder/Class[@name="ODataConnectionStringBuilder"]/InvalidKeyword/*' />
    private Exception InvalidKeyword(string keyword) {
            // The exception is returned, not thrown, so callers must throw it themselves.
            return new ArgumentException(String.Format(@"Keyword not supported: '{0}'", keyword));
        }
    /// <include file='CData.OData_ODataConnectionStringBuilder.xml' path='docs/ODataConnectionStringBuilder/Class[@name="ODataConnectionStringBuilder"]/SetValue/*' />
    private void SetValue(string key, object value) {
        // A null value is passed as null, which makes the base indexer remove the key; anything
        // else is stored as text, so 30 becomes "30" and true becomes "True".
        base[key] = value == null ? null : Convert.ToString(value);
    }
  }
}

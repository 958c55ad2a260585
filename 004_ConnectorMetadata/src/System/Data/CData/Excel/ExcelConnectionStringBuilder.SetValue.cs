/*
 * Helpers for a connection string builder: one makes the ArgumentException for an unsupported
 * keyword, the other stores a value in the builder as text.
 */
namespace System.Data.CData.Excel {
    using System;
    using System.Data.Common;
    
    
    public partial class ExcelConnectionStringBuilder : DbConnectionStringBuilder {
        
        private Exception InvalidKeyword(string keyword) {
            return new ArgumentException(ConnectorMetadata.MessageFormatter.Format("Keyword not supported: '{0}'", new object[] { keyword }));
        }
        
        private void SetValue(string key, object value) {
            // A null value is passed through as null, which removes the key; any other value is
            // stored as its Convert.ToString form.
            base[key] = value == null ? null : Convert.ToString(value);
        }
    }
}

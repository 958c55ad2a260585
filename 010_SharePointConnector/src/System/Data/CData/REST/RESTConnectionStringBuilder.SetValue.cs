/*
 * Helpers for the connection string builder that build the error for an unknown keyword and store
 * each setting as text.
 */
using System.Data.Common;

namespace System.Data.CData.REST {
	public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {

		private Exception InvalidKeyword(string keyword) {
			return new ArgumentException("Keyword not supported: '" + keyword + "'");
		}
		
		private void SetValue(string key, Object value) {
			// Null goes straight to the base indexer, which removes the key; any other value is
			// stored as its string form, so 5 becomes "5".
			base[key] = value == null ? null : Convert.ToString(value);
		}
	}
}

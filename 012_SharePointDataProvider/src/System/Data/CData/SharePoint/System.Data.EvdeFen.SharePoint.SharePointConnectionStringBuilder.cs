/*
 * Helpers for the connection-string builder: one creates the error for an unsupported keyword, the
 * other stores any value as text.
 */
using System;
using System.Data.Common;
using System.Security;
using String = System.String;
using Exception = System.Exception;
using ArgumentException = System.ArgumentException;
using DbConnectionStringBuilder = System.Data.Common.DbConnectionStringBuilder;

namespace System.Data.CData.SharePoint {
  public partial class SharePointConnectionStringBuilder : DbConnectionStringBuilder {
    private Exception InvalidKeyword(string keyword) {
      return new ArgumentException(String.Format("Keyword not supported: '{0}'", keyword));
    }

    private void SetValue(string key, object value) {
      if (null == value) {
        // A null value removes the key from the builder rather than storing an empty entry.
        base[key] = null;
      } else {
        // Non-null values are stored as text, so an integer 30 is kept as "30".
        base[key] = Convert.ToString(value);
      }
    }
  }
}

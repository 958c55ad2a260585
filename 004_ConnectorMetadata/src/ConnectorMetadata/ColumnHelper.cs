using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Column and range helpers of the workbook commands.
    /// </summary>
    internal static class ColumnHelper
    {
        public static int ColumnIndex(string name) { return CellReferenceHelper.ColumnIndex(name); }

        public static string ColumnName(int column) { return CellReferenceHelper.ColumnName(column); }

        /// <summary>A range with an end row and an end column.</summary>
        public static bool IsValidRange(RangeDimension range)
        {
            return range != null && range.LastRow > 0 && range.LastColumn > 0;
        }

        public static string ToRangeText(RangeDimension range)
        {
            return range == null ? null : range.ToString();
        }

        /// <summary>The columns of a table as the connection lists them.</summary>
        public static ColumnInfo[] GetColumns(IDataConnection connection, string catalog, string schema, string table)
        {
            return connection.GetColumns(catalog, schema, table);
        }

        /// <summary>Adds the connection's sign-in and proxy settings to a download request.</summary>
        public static void AddConnectionSettings(ConnectionProperties request, IDataConnection connection)
        {
            foreach (string name in new string[] { "User", "Password", "OAuthAccessToken", "ProxyServer", "ProxyPort", "ProxyUser", "ProxyPassword", "SSLServerCert" })
            {
                string value = connection.GetConnectionProperty(name);
                if (!string.IsNullOrEmpty(value)) request.SetValue(name, value);
            }
        }
    }
}

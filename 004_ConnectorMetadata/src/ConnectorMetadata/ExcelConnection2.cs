using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The workbook a request names: its file, the key it is shared under, and the per-sheet
    /// header locations from the "headerlocation" value ("sheet=Top&amp;default_property_key_name=None&amp;"):
    /// Top or None for records in rows, Left or NoneVertical for records in columns.
    /// </summary>
    internal sealed class ExcelConnection2
    {
        public string File;

        public string FileKey;

        public string HeaderLocation;

        private const string DefaultKey = "default_property_key_name";

        /// <summary>True when the sheet has a header: its location is Top (a row) or Left (a column).</summary>
        public bool HasHeader(string sheet)
        {
            string location = Location(sheet);
            return location == null || ConnectionUtils.EqualsIgnoreCase(location, "Top") || ConnectionUtils.EqualsIgnoreCase(location, "Left");
        }

        /// <summary>True when the sheet's records run across its columns (location Left or NoneVertical).</summary>
        public bool IsHorizontal(string sheet)
        {
            string location = Location(sheet);
            return ConnectionUtils.EqualsIgnoreCase(location, "Left") || ConnectionUtils.EqualsIgnoreCase(location, "NoneVertical");
        }

        /// <summary>The sheet's header location; a sheet not listed takes the default entry.</summary>
        private string Location(string sheet)
        {
            string location = null;
            string fallback = null;
            foreach (string entry in ConnectionUtils.SplitTrimmed(HeaderLocation, false, "&", true))
            {
                string[] pair = entry.Split('=');
                if (pair.Length != 2) continue;
                string key = Uri.UnescapeDataString(pair[0]);
                if (ConnectionUtils.EqualsIgnoreCase(key, sheet)) location = pair[1];
                else if (key == DefaultKey) fallback = pair[1];
            }
            return location ?? fallback;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A sheet reference with a cell range, such as "Sheet1!A1:C9" or "Sheet1#A1:C9".
    /// </summary>
    internal sealed class SheetLocator
    {
        public string SheetName;

        public RangeDimension Range;

        /// <summary>Null when the text names no range.</summary>
        public static SheetLocator Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            int index = text.LastIndexOf('#');
            if (index < 0) index = text.LastIndexOf('!');
            if (index <= 0) return null;
            RangeDimension range = RangeDimension.Parse(text.Substring(index + 1));
            if (range == null) return null;
            SheetLocator locator = new SheetLocator();
            locator.SheetName = text.Substring(0, index).Trim('\'');
            locator.Range = range;
            return locator;
        }
    }
}

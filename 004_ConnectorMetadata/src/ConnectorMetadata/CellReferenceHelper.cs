using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Converts between A1 references and row and column numbers (both from 1).
    /// </summary>
    internal static class CellReferenceHelper
    {
        public static void Parse(string reference, out int row, out int column)
        {
            column = 0;
            int i = 0;
            string text = reference.Replace("$", "");
            while (i < text.Length && char.IsLetter(text[i]))
            {
                column = column * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
                i++;
            }
            row = i < text.Length ? int.Parse(text.Substring(i), System.Globalization.CultureInfo.InvariantCulture) : 0;
        }

        public static string ColumnName(int column)
        {
            string name = "";
            while (column > 0)
            {
                int rest = (column - 1) % 26;
                name = (char)('A' + rest) + name;
                column = (column - 1) / 26;
            }
            return name;
        }

        public static int ColumnIndex(string name)
        {
            int column = 0;
            foreach (char c in name ?? "")
            {
                if (!char.IsLetter(c)) break;
                column = column * 26 + (char.ToUpperInvariant(c) - 'A' + 1);
            }
            return column;
        }

        public static string ToReference(int row, int column)
        {
            return ColumnName(column) + row.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Formats text with string arguments.</summary>
        public static string Format(string format, string[] args)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, (object[])args);
        }

        /// <summary>The text of a number.</summary>
        public static string FormatNumber(int value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Packs a row and column (from 0) into one key: the row high, the column low.</summary>
        public static long PackKey(int row, int column)
        {
            return ((long)row << 32) | (uint)column;
        }

        /// <summary>The packed key (row high, column low, both from 0) of a reference such as "B3".</summary>
        public static long ReferenceKey(string reference)
        {
            int row, column;
            Parse(reference, out row, out column);
            return PackKey(row - 1, column - 1);
        }

        /// <summary>The reference text of a row and column from 0.</summary>
        public static string ZeroBasedReference(int row, int column)
        {
            return ToReference(row + 1, column + 1);
        }

        /// <summary>Reads a number token into value[0].</summary>
        public static void ParseNumber(string token, double[] value)
        {
            value[0] = double.Parse(token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

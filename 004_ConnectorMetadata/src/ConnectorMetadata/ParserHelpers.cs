using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Globalization;

namespace ConnectorMetadata
{
    /// <summary>
    /// Token tests and error reports of the formula parser.
    /// </summary>
    internal static class ParserHelpers
    {
        /// <summary>
        /// Reports a parse failure to the sink; a strict parse throws it, a lenient one gives null.
        /// </summary>
        public static Expression ReportError(bool strict, int code, string message, string formula, ILogSink sink)
        {
            if (sink != null) sink.wT("Error " + code + ": " + message + " Formula: " + formula + "\r\n");
            if (strict) throw new FormulaParseException(code, message);
            return null;
        }

        /// <summary>A sheet name without its quotes: 'My ''Q'' Sheet' gives My 'Q' Sheet.</summary>
        public static string UnquoteSheetName(string sheetName)
        {
            if (sheetName.Length >= 2 && sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
            {
                return sheetName.Substring(1, sheetName.Length - 2).Replace("''", "'");
            }
            return sheetName;
        }

        /// <summary>The operator a token spells: kind 1 prefix (+, -), 2 postfix (%), 3 infix.</summary>
        public static Operator ToOperator(string token, int kind)
        {
            if (kind == 1)
            {
                if (token == "-") return UnaryOperatorToken.Minus;
                if (token == "+") return UnaryOperatorToken.Plus;
                return null;
            }
            if (kind == 2) return token == "%" ? UnaryOperatorToken.Percent : null;
            foreach (BinaryOperatorToken op in BinaryOperatorToken.All)
            {
                if (op.Symbol == token) return op;
            }
            return null;
        }

        /// <summary>A name: a letter, "_" or "\" first, then letters, digits, "_" and ".".</summary>
        public static bool IsName(string token)
        {
            if (string.IsNullOrEmpty(token)) return false;
            if (!(char.IsLetter(token[0]) || token[0] == '_' || token[0] == '\\')) return false;
            foreach (char c in token)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '\\')) return false;
            }
            return true;
        }

        public static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }

        public static bool IsLetter(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }

        /// <summary>A string literal in double quotes.</summary>
        public static bool IsStringLiteral(string token)
        {
            return token.Length >= 2 && token[0] == '"' && token[token.Length - 1] == '"';
        }

        /// <summary>A number literal.</summary>
        public static bool IsNumber(string token)
        {
            double value;
            return token.Length > 0 && (char.IsDigit(token[0]) || token[0] == '.') &&
                double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>The column index, from 0, of column letters: A is 0, AA is 26.</summary>
        public static int ColumnIndex(string columnText)
        {
            return CellReferenceHelper.ColumnIndex(columnText) - 1;
        }
    }
}

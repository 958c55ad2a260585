using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// What a formula is parsed against: R1C1 or A1 references (UseR1C1), lenient errors (Lenient), the
    /// sheet names (Sheets), the defined names (FindName) and the functions (GetFunctions).
    /// </summary>
    internal sealed class ParseContext
    {
        public bool UseR1C1;
        public bool Lenient;
        public SheetNameRegistry Sheets = new SheetNameRegistry();
        private readonly FunctionRegistry functions = new FunctionRegistry();
        private readonly Dictionary<string, Expression> names = new Dictionary<string, Expression>(StringComparer.OrdinalIgnoreCase);

        public FunctionRegistry GetFunctions()
        {
            return functions;
        }

        public void AddName(string name, Expression value)
        {
            names[name] = value;
        }

        /// <summary>The expression a defined name stands for, or null.</summary>
        public Expression FindName(string name, int sheet)
        {
            Expression value;
            return names.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>A cell a formula refers to: sheet, row and column.</summary>
        internal sealed class ReferenceKey
        {
            public readonly int Sheet;
            public readonly int Row;
            public readonly int Column;

            public ReferenceKey(int sheet, int row, int column)
            {
                Sheet = sheet;
                Row = row;
                Column = column;
            }

            public override bool Equals(object obj)
            {
                ReferenceKey other = obj as ReferenceKey;
                return other != null && other.Sheet == Sheet && other.Row == Row && other.Column == Column;
            }

            public override int GetHashCode()
            {
                return (Sheet * 397 ^ Row) * 397 ^ Column;
            }
        }
    }
}

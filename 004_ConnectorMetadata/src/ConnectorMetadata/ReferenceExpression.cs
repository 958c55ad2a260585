using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>A cell reference: row and column indexes and the sheet (-1 for the formula's own).</summary>
    internal sealed class ReferenceExpression : Expression
    {
        private readonly CellIndex row;
        private readonly CellIndex column;
        private readonly int sheet;

        public ReferenceExpression(CellIndex row, CellIndex column, int sheet, ParseContext context) : base(context)
        {
            this.row = row;
            this.column = column;
            this.sheet = sheet;
        }

        /// <summary>
        /// -1 means the formula's own sheet; check for it before using the value as an index.
        /// </summary>
        public int GetSheet() { return sheet; }

        public CellIndex GetRow() { return row; }

        public CellIndex GetColumn() { return column; }
    }
}

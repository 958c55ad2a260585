using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The bounds a cursor walks: rows and columns from 1, inclusive. Empty until set.
    /// </summary>
    internal sealed class SheetBounds
    {
        public int FirstRow;
        public int LastRow = -1;
        public int FirstColumn;
        public int LastColumn = -1;

        public bool IsEmpty()
        {
            return LastRow < FirstRow || LastColumn < FirstColumn;
        }

        public bool Contains(int row, int column)
        {
            return row >= FirstRow && row <= LastRow && column >= FirstColumn && column <= LastColumn;
        }
    }
}

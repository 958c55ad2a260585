using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// One coordinate of a cell reference: an index from 0, or with Relative an offset from the
    /// formula's own cell. Whole stands for a whole row or column.
    /// </summary>
    internal sealed class CellIndex
    {
        public static readonly CellIndex Whole = new CellIndex(-1, false);

        public readonly int Index;
        public readonly bool Relative;

        public CellIndex(int index, bool relative)
        {
            Index = index;
            Relative = relative;
        }

        /// <summary>Two ends of a range agree: both whole, or neither.</summary>
        public static bool AgreeOnWhole(CellIndex start, CellIndex end)
        {
            return (start == Whole) == (end == Whole);
        }
    }
}

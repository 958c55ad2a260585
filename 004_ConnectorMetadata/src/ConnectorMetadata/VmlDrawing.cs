using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The VML drawing of a sheet's comments.
    /// </summary>
    internal sealed class VmlDrawing
    {
        /// <summary>
        /// The VML shape of one comment: its anchor cell moves with column (ShiftColumn) and row (ShiftRow) shifts,
        /// and GetXml gives its XML.
        /// </summary>
        internal sealed class VmlShape
        {
            public int Row;
            public int Column;
            public string Xml = "";

            public void ShiftColumn(int from, int by)
            {
                if (from <= Column) Column += by;
            }

            public void ShiftRow(int from, int by)
            {
                if (from <= Row) Row += by;
            }

            public string GetXml()
            {
                return Xml;
            }
        }
    }
}

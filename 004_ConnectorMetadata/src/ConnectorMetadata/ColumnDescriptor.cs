using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The type code of a column, taken from its cell values (3 bool, 6 date, 8 double, 16 text).
    /// </summary>
    internal sealed class ColumnDescriptor
    {
        private readonly int dataType;

        public ColumnDescriptor(int dataType)
        {
            this.dataType = dataType;
        }

        public int GetDataType()
        {
            return dataType;
        }

        public static int CodeOf(object value)
        {
            if (value == null) return 0;
            if (value is double) return 8;
            if (value is int) return 11;
            if (value is DateTime) return 6;
            if (value is bool) return 3;
            return 16;
        }
    }
}

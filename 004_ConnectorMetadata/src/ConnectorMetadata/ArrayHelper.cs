using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    internal static class ArrayHelper
    {
        public static void Copy(Array source, int sourceIndex, Array target, int targetIndex, int length)
        {
            // Array.Copy copies overlapping source and target regions correctly and throws on
            // out-of-range indexes.
            Array.Copy(source, sourceIndex, target, targetIndex, length);
        }
    }
}

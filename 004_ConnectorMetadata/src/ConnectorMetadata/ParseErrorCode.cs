using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The codes of formula parse errors.</summary>
    internal static class ParseErrorCode
    {
        public const int dbq = 1;
        public const int U = 2;
        public const int f = 3;
        public const int m = 4;
        public const int d = 5;
        public const int x = 6;
        public const int H = 7;
        public const int l = 8;
        public const int c = 9;
        public const int r = 10;
    }
}

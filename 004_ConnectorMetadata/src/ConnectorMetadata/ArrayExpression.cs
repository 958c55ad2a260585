using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    internal sealed class ArrayExpression : Expression
    {
        /// <summary>
        /// A jagged array, so the inner arrays may differ in length.
        /// </summary>
        public readonly object[][] Items;

        public ArrayExpression(object[][] items, ParseContext context) : base(context) { Items = items; }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    internal sealed class BooleanExpression : Expression
    {
        public readonly bool Value;

        /// <summary>
        /// Fixed at construction, like the other expression nodes.
        /// </summary>
        public BooleanExpression(bool value, ParseContext context) : base(context) { Value = value; }
    }
}

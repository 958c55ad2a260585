using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A numeric constant of a formula, held as a double.
    /// </summary>
    internal sealed class NumberExpression : Expression
    {
        public readonly double Value;

        public NumberExpression(double value, ParseContext context) : base(context) { Value = value; }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A range between two expressions, as in A1:B2.
    /// </summary>
    internal sealed class RangeExpression : Expression
    {
        public readonly Expression Start;
        public readonly Expression End;

        public RangeExpression(Expression start, Expression end, ParseContext context) : base(context)
        {
            Start = start;
            End = end;
        }
    }
}

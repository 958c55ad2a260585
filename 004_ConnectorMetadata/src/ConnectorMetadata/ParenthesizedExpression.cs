using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// An expression written in brackets; Inner is the part between them.
    /// </summary>
    internal sealed class ParenthesizedExpression : Expression
    {
        public readonly Expression Inner;

        public ParenthesizedExpression(Expression inner, ParseContext context) : base(context) { Inner = inner; }
    }
}

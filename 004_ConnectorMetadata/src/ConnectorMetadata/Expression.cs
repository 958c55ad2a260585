using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A node of a parsed formula. Empty is the empty argument, as in "F(1,,2)".
    /// </summary>
    internal abstract class Expression
    {
        public static readonly Expression Empty = new EmptyExpression();

        protected readonly ParseContext Context;

        protected Expression(ParseContext context)
        {
            Context = context;
        }

        private sealed class EmptyExpression : Expression
        {
            public EmptyExpression() : base(null) { }
        }
    }
}

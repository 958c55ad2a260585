using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A function call: its function token and the argument expressions in order.
    /// </summary>
    internal sealed class FunctionExpression : Expression
    {
        public readonly FunctionToken Function;
        public readonly Expression[] Arguments;

        public FunctionExpression(FunctionToken function, Expression[] arguments, ParseContext context) : base(context)
        {
            Function = function;
            Arguments = arguments;
        }
    }
}

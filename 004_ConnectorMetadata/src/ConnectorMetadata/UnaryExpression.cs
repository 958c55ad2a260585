using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// One operator applied to one operand, e.g. -A1 or 50%.
    /// </summary>
    internal sealed class UnaryExpression : Expression
    {
        public readonly UnaryOperatorToken Operator;
        public readonly Expression Operand;

        public UnaryExpression(UnaryOperatorToken op, Expression operand, ParseContext context) : base(context)
        {
            Operator = op;
            Operand = operand;
        }
    }
}

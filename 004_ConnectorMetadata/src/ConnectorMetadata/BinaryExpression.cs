using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    internal sealed class BinaryExpression : Expression
    {
        public readonly BinaryOperatorToken Operator;
        public readonly Expression Left;
        public readonly Expression Right;

        /// <summary>
        /// The operands are stored without a null check.
        /// </summary>
        public BinaryExpression(BinaryOperatorToken op, Expression left, Expression right, ParseContext context) : base(context)
        {
            Operator = op;
            Left = left;
            Right = right;
        }
    }
}

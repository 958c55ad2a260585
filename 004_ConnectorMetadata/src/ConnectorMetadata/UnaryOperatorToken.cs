using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>A prefix or postfix operator: Minus is the minus sign.</summary>
    internal sealed class UnaryOperatorToken : Operator
    {
        /// <summary>
        /// Signs take precedence 70 and percent 60; changing them changes how expressions like -50%
        /// group.
        /// </summary>
        public static readonly UnaryOperatorToken Minus = new UnaryOperatorToken("-", 70);
        public static readonly UnaryOperatorToken Plus = new UnaryOperatorToken("+", 70);
        public static readonly UnaryOperatorToken Percent = new UnaryOperatorToken("%", 60);

        public UnaryOperatorToken(string symbol, int precedence) : base(symbol, precedence) { }
    }
}

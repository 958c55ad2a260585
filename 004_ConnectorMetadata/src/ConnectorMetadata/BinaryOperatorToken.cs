using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>An infix operator.</summary>
    internal sealed class BinaryOperatorToken : Operator
    {
        /// <summary>
        /// Range ":" at 90 and the space operator at 85 rank above all arithmetic. The six
        /// comparisons all share 10, "^" is 50, and "&amp;" is 20.
        /// </summary>
        public static readonly BinaryOperatorToken[] All = new BinaryOperatorToken[]
        {
            new BinaryOperatorToken(":", 90), new BinaryOperatorToken(" ", 85), new BinaryOperatorToken("^", 50),
            new BinaryOperatorToken("*", 40), new BinaryOperatorToken("/", 40), new BinaryOperatorToken("+", 30),
            new BinaryOperatorToken("-", 30), new BinaryOperatorToken("&", 20), new BinaryOperatorToken("=", 10),
            new BinaryOperatorToken("<>", 10), new BinaryOperatorToken("<", 10), new BinaryOperatorToken(">", 10),
            new BinaryOperatorToken("<=", 10), new BinaryOperatorToken(">=", 10)
        };

        public BinaryOperatorToken(string symbol, int precedence) : base(symbol, precedence) { }
    }
}

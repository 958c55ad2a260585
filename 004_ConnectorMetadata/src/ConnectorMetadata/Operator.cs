using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A formula operator or marker on the parser's stack, with its precedence (GetPrecedence). CloseParen
    /// closes a group, ArgumentSeparator separates arguments, OpenParen opens a group.
    /// </summary>
    internal class Operator
    {
        public static readonly Operator CloseParen = new Operator(")", 0);
        public static readonly Operator ArgumentSeparator = new ArgumentListToken(",", 0);
        public static readonly Operator OpenParen = new GroupToken("(", 0);

        public readonly string Symbol;
        private readonly int precedence;

        public Operator(string symbol, int precedence)
        {
            Symbol = symbol;
            this.precedence = precedence;
        }

        public int GetPrecedence()
        {
            return precedence;
        }

        public override string ToString()
        {
            return Symbol;
        }
    }
}

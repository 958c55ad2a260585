using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A formula operator or marker on the parser's stack, with its precedence (ii). P closes a
    /// group, K separates arguments, u opens a group.
    /// </summary>
    internal class Operator
    {
        public static readonly Operator P = new Operator(")", 0);
        public static readonly Operator K = new ArgumentListToken(",", 0);
        public static readonly Operator u = new GroupToken("(", 0);

        public readonly string Symbol;
        private readonly int precedence;

        public Operator(string symbol, int precedence)
        {
            Symbol = symbol;
            this.precedence = precedence;
        }

        public int ii()
        {
            return precedence;
        }

        public override string ToString()
        {
            return Symbol;
        }
    }
}

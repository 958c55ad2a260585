using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The "," marker of an argument list on the parser's stack.</summary>
    internal sealed class ArgumentListToken : Operator
    {
        public ArgumentListToken(string symbol, int precedence) : base(symbol, precedence) { }
    }
}

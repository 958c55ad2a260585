using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The "(" marker of a group on the parser's stack.</summary>
    internal sealed class GroupToken : Operator
    {
        public GroupToken(string symbol, int precedence) : base(symbol, precedence) { }
    }
}

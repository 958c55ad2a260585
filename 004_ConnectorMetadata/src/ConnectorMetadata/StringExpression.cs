using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    internal sealed class StringExpression : Expression
    {
        public readonly string Value;

        public StringExpression(string value, ParseContext context) : base(context) { Value = value; }
    }
}

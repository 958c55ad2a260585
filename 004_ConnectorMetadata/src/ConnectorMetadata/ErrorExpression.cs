using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Because the ErrorValue constructor is private, Value can only be one of its seven shared
    /// instances or null.
    /// </summary>
    internal sealed class ErrorExpression : Expression
    {
        public readonly ErrorValue Value;

        public ErrorExpression(ErrorValue value, ParseContext context) : base(context) { Value = value; }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>A formula that does not parse, with its code.</summary>
    internal sealed class FormulaParseException : Exception
    {
        public readonly int Code;

        public FormulaParseException(int code, string message) : base(message)
        {
            Code = code;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A failed integrity check, with its code.
    /// </summary>
    internal sealed class ChecksumException : Exception
    {
        public readonly int Code;

        public ChecksumException(int code, string message) : base(message)
        {
            Code = code;
        }
    }
}

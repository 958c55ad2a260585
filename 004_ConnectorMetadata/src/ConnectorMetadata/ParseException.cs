using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>A part that cannot be read.</summary>
    internal sealed class ParseException : Exception
    {
        /// <summary>
        /// inner must not be null, since its message is read.
        /// </summary>
        public ParseException(Exception inner) : base(inner.Message, inner)
        {
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>A worksheet function name and its argument counts.</summary>
    internal sealed class FunctionToken : Operator
    {
        public readonly int MinArguments;
        public readonly int MaxArguments;

        public FunctionToken(string name, int minArguments, int maxArguments) : base(name, 0)
        {
            MinArguments = minArguments;
            MaxArguments = maxArguments;
        }

        /// <summary>The most arguments the function takes.</summary>
        public int GetMaxArguments() { return MaxArguments; }

        /// <summary>The fewest arguments the function takes.</summary>
        public int GetMinArguments() { return MinArguments; }
    }
}

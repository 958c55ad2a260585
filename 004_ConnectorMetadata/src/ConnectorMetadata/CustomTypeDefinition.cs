using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// A provider-specific column type: its name, type code, and parameter counts.
    /// </summary>
    internal sealed class CustomTypeDefinition
    {
        public readonly string Name;
        public readonly int DataType;
        public readonly int MinParameters;
        public readonly int MaxParameters;

        /// <summary>
        /// The values are stored as given. No check keeps minParameters at or below maxParameters.
        /// </summary>
        public CustomTypeDefinition(string name, int dataType, int minParameters, int maxParameters)
        {
            Name = name;
            DataType = dataType;
            MinParameters = minParameters;
            MaxParameters = maxParameters;
        }
    }
}

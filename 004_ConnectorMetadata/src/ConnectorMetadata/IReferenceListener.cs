using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>Is told of a changed cell; answers whether it depends on it.</summary>
    internal interface IReferenceListener
    {
        bool R(int sheet, int row, int column);
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Chooses the operations that read a sheet: the rows (select), the columns (insert, the
    /// header read) and the row append.
    /// </summary>
    internal interface ResultInfo
    {
        ActionBase CreateSelectOperation();

        ActionBase CreateInsertOperation();

        ActionBase CreateUpdateOperation();
    }
}

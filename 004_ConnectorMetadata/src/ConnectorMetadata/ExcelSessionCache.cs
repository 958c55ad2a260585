using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The sessions of the user connections, one per connection and file.
    /// </summary>
    internal sealed class ExcelSessionCache
    {
        /// <summary>
        /// The session over the request's workbook, the open "handle" first, else "file"; the
        /// workbook is shared per file.
        /// </summary>
        public ExcelSession GetSession(string userConnection, IRequestContext context)
        {
            string file = ConnectionUtils.DefaultIfEmpty(context.GetValue("handle"), context.GetValue("file"));
            if (string.IsNullOrEmpty(file))
            {
                throw new ExcelFastException("ExcelException", "You must specify an Excel file.");
            }
            return new ExcelSession(ReaderFactory.Get(file));
        }
    }
}

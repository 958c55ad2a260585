using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Lists the sheets and the defined names of a workbook.
    /// </summary>
    internal sealed class WorkbookReader
    {
        private readonly WorkbookSession session;

        public WorkbookReader(string file, bool readOnly)
        {
            // A path has to exist on disk unless its key is shared or it starts with "stream:".
            if (!ReaderFactory.IsShared(ReaderFactory.KeyOf(file)) && !File.Exists(file) && !file.StartsWith("stream:"))
            {
                throw new FileNotFoundException("The excel file doesn't exist", file);
            }
            session = ReaderFactory.Get(file);
            session.Load();
        }

        public SheetInfo[] GetSheets()
        {
            // The array is a copy of the list, so callers cannot add or remove sheets through it.
            return session.Sheets.ToArray();
        }

        public MessageDictionary<string, string> GetDefinedNames()
        {
            return session.DefinedNames;
        }

        public void Close()
        {
        }
    }
}

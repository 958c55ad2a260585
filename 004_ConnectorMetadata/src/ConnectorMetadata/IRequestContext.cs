using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// The per-request bag an operation runs in: named objects (connection, query, queryid, file),
    /// the input record, and the output record that WriteRow emits as a row.
    /// </summary>
    internal interface IRequestContext : IRequestExecutor
    {
        object GetObject(string name);

        void SetObject(string name, object value);

        string GetValue(string name);

        int GetValueCount(string name);

        string GetValueAt(string name, int index);

        void SetValue(string name, string value);

        void SetValueAt(string name, string value, int index);

        void WriteRow();

        ConnectionProperties GetInput();

        ConnectionProperties GetOutput();

        ConnectionProperties CopyInput();
    }
}

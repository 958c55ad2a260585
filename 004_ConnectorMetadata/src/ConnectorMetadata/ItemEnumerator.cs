using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Walks the keys of a dictionary; MoveNext advances, Current reads.
    /// </summary>
    internal class ItemEnumerator
    {
        private readonly IEnumerator inner;

        public ItemEnumerator(IEnumerable source) { inner = source.GetEnumerator(); }

        public bool MoveNext() { return inner.MoveNext(); }

        public object Current() { return inner.Current; }
    }
}

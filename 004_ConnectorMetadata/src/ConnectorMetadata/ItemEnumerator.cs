using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Walks the keys of a dictionary; On and MoveNext advance, OP and Current read.
    /// </summary>
    internal class ItemEnumerator
    {
        private readonly IEnumerator inner;

        public ItemEnumerator(IEnumerable source) { inner = source.GetEnumerator(); }

        public bool On() { return inner.MoveNext(); }

        public bool MoveNext() { return inner.MoveNext(); }

        public object OP() { return inner.Current; }

        public object Current() { return inner.Current; }
    }
}

using System.Collections;

namespace SalesforceConnector
{
    /// <summary>
    /// The rows (or values) an operation collects: n() is the count, V(i), M(i) and Get(i) the
    /// item at a position.
    /// </summary>
    internal class IRecordList : ArrayList
    {
        public int n() { return Count; }

        public object V(int index) { return this[index]; }

        public object M(int index) { return this[index]; }

        public object Get(int index) { return this[index]; }
    }
}

using System.Collections;

namespace SharePointConnector
{
    /// <summary>
    /// Walks the keys of a map: mi() tells whether one is left, mB() returns it.
    /// </summary>
    public class KeyEnumerator
    {
        private readonly IEnumerator keys;
        private bool ready;
        private bool more;

        public KeyEnumerator(IEnumerable keys)
        {
            // The keys are copied into a list, so changes to the map after this point do not
            // disturb the walk; a source that is not an ICollection fails the cast.
            this.keys = new ArrayList(new ArrayList((ICollection)keys)).GetEnumerator();
        }

        public bool mi()
        {
            // The result of MoveNext is kept until mB takes it, so repeated calls to mi do not
            // skip keys.
            if (!ready)
            {
                more = keys.MoveNext();
                ready = true;
            }
            return more;
        }

        public object mB()
        {
            // Calling mB without a prior mi still advances by exactly one key.
            mi();
            ready = false;
            // Past the last key this gives null, and every later call does the same.
            return more ? keys.Current : null;
        }
        public bool HasMoreElements()
        {
            throw new System.NotImplementedException("KeyEnumerator.HasMoreElements");
        }

        public object NextElement()
        {
            throw new System.NotImplementedException("KeyEnumerator.NextElement");
        }
    }
}

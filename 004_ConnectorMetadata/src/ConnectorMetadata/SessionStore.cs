/*
 * Caches SessionToken objects keyed by the string SessionToken.EncodeId makes from their id bytes,
 * with every access to the Hashtable done under a lock on syncRoot. Store passes the key and token
 * to FjA.J and, once FjA.t reports more than maxEntries, calls Prune. Retrieve encodes the
 * requested id the same way, so it looks up the key Store used, and returns null for a token that
 * IsValid rejects. Prune is called only from inside Store's lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
namespace ConnectorMetadata
{
    internal sealed class SessionStore
    {
        private Hashtable entries = new Hashtable();

        private object syncRoot = new object();

        /// <summary>
        /// The check runs after each insert, so pruning starts when the count from FjA.t first
        /// exceeds 200.
        /// </summary>
        private int maxEntries = 200;

        public void Store(SessionToken a)
        {
            bool flag = false;
            try
            {
                // Monitor.Enter sets flag only once the lock is taken, so the finally block
                // releases only a lock actually held.
                Monitor.Enter(this.syncRoot, ref flag);
                FjA.J(this.entries, a.ComputeIdString(), a);
                if (FjA.t(this.entries) > this.maxEntries)
                {
                    this.Prune();
                }
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(this.syncRoot);
                }
            }
        }

        public SessionToken Retrieve(byte[] a)
        {
            bool flag = false;
            SessionToken result;
            SessionToken result2;
            try
            {
                Monitor.Enter(this.syncRoot, ref flag);
                string text = SessionToken.EncodeId(a);
                SessionToken token = (SessionToken)FjA.E(this.entries, text);
                if (token != null)
                {
                    bool flag2 = !token.IsValid();
                    if (flag2)
                    {
                        // Calls FjA.J with the key and null, as Prune does for tokens it discards,
                        // then reports no token.
                        FjA.J(this.entries, text, null);
                        result = null;
                        result2 = result;
                        return result2;
                    }
                }
                result = token;
                result2 = result;
            }
            finally
            {
                if (flag)
                {
                    Monitor.Exit(this.syncRoot);
                }
            }
            return result2;
        }

        private void Prune()
        {
            SessionToken oldest = null;
            // Keys to discard are collected during the loop and applied only after it finishes.
            IEnumerator enumerator = FjA.R(this.entries);
            ObjectArrayList expired = new ObjectArrayList();
            while (enumerator.MoveNext())
            {
                string current = (string)enumerator.Current;
                SessionToken token = (SessionToken)FjA.E(this.entries, current);
                bool flag = token != null;
                if (flag)
                {
                    bool flag2 = !token.IsValid();
                    if (flag2)
                    {
                        expired.Add(current);
                    }
                    // IsOlderThan returns true against null, so the first non-null token seeds
                    // oldest; after that the smallest createdAt wins and ties keep the earlier
                    // one.
                    bool flag3 = token.IsOlderThan(oldest);
                    if (flag3)
                    {
                        oldest = token;
                    }
                }
            }
            bool flag4 = oldest != null;
            if (flag4)
            {
                // Targets the single oldest token whether or not it is still valid, in addition to
                // every expired one.
                FjA.J(this.entries, oldest.ComputeIdString(), null);
            }
            for (int i = 0; i < expired.Count(); i++)
            {
                FjA.J(this.entries, (string)expired.Get(i), null);
            }
        }
    }
}

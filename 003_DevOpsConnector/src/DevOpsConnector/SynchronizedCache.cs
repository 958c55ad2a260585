/*
 * Stores CachedPlan objects by string key. Every read, write, removal and clear happens under one
 * lock, so concurrent callers never interleave on the dictionary. ClearAll calls HH on each plan
 * before emptying the store.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal class SynchronizedCache : StateStore
    {
        CacheDictionary<string, CachedPlan> entries = new CacheDictionary<string, CachedPlan>();
        EvdeFen.Sql.ILogger logger;

        readonly private object syncRoot = new object();

        public SynchronizedCache(EvdeFen.Sql.ILogger a)
        {
            this.logger = a;
        }

        public void Put(string a, CachedPlan b)
        {
            lock (syncRoot)
            {
                entries.c(a, b);
            }
        }

        /// <summary>
        /// Returns null when the key is absent; the check and the read happen inside the same lock.
        /// </summary>
        public CachedPlan Get(string a)
        {
            lock (syncRoot)
            {
                if (entries.ContainsKey(a))
                {
                    return entries.P(a);
                }
                else
                {
                    return null;
                }
            }
        }

        public void Remove(string a)
        {
            lock (syncRoot)
            {
                entries.E(a);
            }
        }

        public void ClearAll()
        {
            lock (syncRoot)
            {
                Enumerator2 b = entries.E();
                while (b.Ur())
                {
                    CachedPlan a = entries.P((string)b.UY());
                    // A failure from one plan is logged at level 4 when a logger exists, and the
                    // loop continues. The remaining plans are still processed and the store is
                    // still cleared.
                    try
                    {
                        a.HH();
                    }
                    catch (Exception e)
                    {
                        if (this.logger != null)
                        {
                            this.logger.Log(4, "", ErrorFormatter.y(e));
                        }
                    }
                }
                entries.Clear();
            }
        }
    }
}

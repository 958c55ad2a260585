/*
 * Records when a cache entry was created and how many seconds it lives, so expiry can be tested
 * later; a lifetime of -1 means the entry never expires, and script entries always use -1.
 */
#nullable disable
namespace DevOpsConnector
{
    internal class CacheEntry
    {
        private long created;
        private int lifetimeSeconds;

        /// <summary>
        /// For a script entry: the path the script was read from, and the script.
        /// </summary>
        public string W;
        public EvdeFen.Script.ScriptDocument Script;

        public CacheEntry(int a)
        {
            this.created = Clock.T();
            this.lifetimeSeconds = a;
        }

        public CacheEntry(string path, EvdeFen.Script.ScriptDocument script) : this(-1)
        {
            this.W = path;
            this.Script = script;
        }

        public bool IsExpired()
        {
            if (this.lifetimeSeconds == -1)
                return false;
            long num = Clock.T();
            // Example: a lifetime of 60 gives a limit of 60000, so the entry expires once the
            // Clock.T() difference passes 60000; a difference of exactly 60000 still counts as
            // fresh.
            return num - this.created > (long)(this.lifetimeSeconds * 1000);
        }

        /// <summary>
        /// Same test as IsExpired, but against the lifetime passed in rather than the stored one;
        /// CacheManager passes its current timeout here.
        /// </summary>
        public bool IsExpiredAfter(int a)
        {
            if (a == -1)
                return false;
            long num = Clock.T();
            return num - this.created > (long)(a * 1000);
        }
    }
}

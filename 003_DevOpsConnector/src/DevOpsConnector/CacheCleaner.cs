/*
 * Sweeps a CacheManager on a timer. StartTimer creates the timer only once, and each tick calls
 * RemoveExpired, which goes through the owner's keys and invalidates each table whose entry has
 * expired. StopTimer disposes the timer so that a later StartTimer can create a fresh one.
 */
using System.Threading;

#nullable disable
namespace DevOpsConnector
{
    internal sealed class CacheCleaner
    {
        private CacheManager owner;
        private Timer timer = (Timer)null;

        public CacheCleaner(CacheManager a)
        {
            this.owner = a;
        }

        public void StartTimer()
        {
            if (this.timer != null)
                return;
            // A due time of 0 runs the first sweep at once, then one every 15000 ms.
            this.timer = new Timer(new TimerCallback(this.OnTimer), (object)null, 0, 15000);
        }

        private void RemoveExpired()
        {
            foreach (string key in this.owner.GetKeys())
            {
                CacheEntry entry = this.owner.GetEntry(key);
                if (entry.IsExpired())
                    this.owner.InvalidateTable(key);
            }
        }

        public void StopTimer()
        {
            if (this.timer != null)
                this.timer.Dispose();
            this.timer = (Timer)null;
        }

        private void OnTimer(object a)
        {
            this.RemoveExpired();
        }
    }
}

/*
 * Holds a cancel flag: R sets it, l clears it, and t throws QueryCancelledException for as long as
 * it stays set.
 */
namespace dcp210L
{
    internal class CancellationFlag
    {
        private bool isCancelled = false;
        public void R()
        {
            isCancelled = true;
        }
        public void t()
        {
            if (isCancelled)
            {
                throw new QueryCancelledException();
            }
        }
        public void l()
        {
            isCancelled = false;
        }
    }
}

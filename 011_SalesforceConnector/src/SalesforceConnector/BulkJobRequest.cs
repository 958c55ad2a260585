using System.Collections.Generic;
using System.Threading;

namespace SalesforceConnector
{
    /// <summary>
    /// An operation running on its own thread (a bulk batch or a bulk query) whose rows are read
    /// as they come: dw(ms) waits for it to end, lY() tells whether a row is waiting, lq() moves
    /// the next row into the output row of the context that started it, lJ() ends it.
    /// </summary>
    internal class BulkJobRequest
    {
        private readonly CommandContext owner;
        private readonly Queue<DataRow2> rows = new Queue<DataRow2>();
        private readonly Thread thread;
        private System.Exception failure;
        private bool finished;
        private int pageSize = 1;
        private int timeoutSeconds = 60;

        public BulkJobRequest(CommandContext owner, object operation, DataRow2 input)
        {
            this.owner = owner;
            thread = new Thread(() =>
            {
                try
                {
                    owner.Call(operation, input, row =>
                    {
                        lock (rows)
                        {
                            rows.Enqueue((DataRow2)row);
                            Monitor.PulseAll(rows);
                        }
                    });
                }
                catch (System.Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    lock (rows)
                    {
                        finished = true;
                        Monitor.PulseAll(rows);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>The number of rows read at a time.</summary>
        public void dP(int size) { pageSize = size; }

        /// <summary>The number of threads (one).</summary>
        public void dl(int threads) { }

        /// <summary>The time the job may take, in seconds.</summary>
        public void dd(int seconds) { timeoutSeconds = seconds; }

        /// <summary>Waits up to the milliseconds given; true when the job has ended.</summary>
        public bool dw(int milliseconds)
        {
            lock (rows)
            {
                if (!finished) Monitor.Wait(rows, milliseconds);
                ThrowFailure();
                return finished;
            }
        }

        /// <summary>True while a row is waiting or may still come.</summary>
        public bool lY()
        {
            lock (rows)
            {
                int waited = 0;
                while (rows.Count == 0 && !finished && waited < timeoutSeconds * 1000)
                {
                    Monitor.Wait(rows, 100);
                    waited += 100;
                }
                ThrowFailure();
                return rows.Count > 0;
            }
        }

        /// <summary>Moves the next row into the owner's output row and returns it.</summary>
        public DataRow2 lq()
        {
            DataRow2 row;
            lock (rows)
            {
                if (!lY()) return null;
                row = rows.Dequeue();
            }
            DataRow2 output = owner.GetCurrentRow();
            output.dm(false);
            output.CopyFrom(row);
            return row;
        }

        /// <summary>Ends the job: its remaining rows are dropped.</summary>
        public void lJ()
        {
            lock (rows) rows.Clear();
        }

        private void ThrowFailure()
        {
            if (failure != null)
            {
                System.Exception ex = failure;
                failure = null;
                throw ex as ApiException ?? new ApiException("BulkException", ex.Message, ex);
            }
        }
    }
}

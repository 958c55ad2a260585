using System;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace EvdeFen.Script
{
    /// <summary>
    /// The streaming sink: runs a script on a thread of its own and hands the rows it pushes to the
    /// reader one at a time, as they are asked for. The script waits at each push until the next
    /// row is wanted, so it runs only while the reader waits in Next: an operation that reads pages
    /// asks for the next page once the rows before it have been read, and never while the reader
    /// does something else on the connection. Stop ends the script at the push it waits in.
    /// </summary>
    public sealed class ScriptRowStream
    {
        private readonly SemaphoreSlim resume = new SemaphoreSlim(0);
        private readonly SemaphoreSlim ready = new SemaphoreSlim(0);
        private ScriptItem row;
        private bool finished;
        private bool stopped;
        private ExceptionDispatchInfo error;

        /// <summary>
        /// Streams the rows the script pushes when it runs in the context.
        /// </summary>
        public ScriptRowStream(ScriptDocument script, ScriptContext context)
            : this(context, script.Run)
        {
        }

        /// <summary>
        /// Streams the rows pushed while run runs in the context (a part's own way of running a
        /// script, which wraps its faults as the part's exception). The context's sink is set here.
        /// </summary>
        public ScriptRowStream(ScriptContext context, Action<ScriptContext> run)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo uiCulture = CultureInfo.CurrentUICulture;
            context.SetSink(Hand);
            Thread thread = new Thread(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                resume.Wait();
                try
                {
                    if (!stopped)
                    {
                        run(context);
                    }
                }
                catch (Stopped)
                {
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                row = null;
                finished = true;
                ready.Release();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void Hand(ScriptItem item)
        {
            if (stopped)
            {
                throw new Stopped();
            }
            row = item;
            ready.Release();
            resume.Wait();
            if (stopped)
            {
                throw new Stopped();
            }
        }

        /// <summary>
        /// The next row the script pushes; null once it has ended. A fault of the script is thrown
        /// here.
        /// </summary>
        public ScriptItem Next()
        {
            if (finished)
            {
                return null;
            }
            resume.Release();
            ready.Wait();
            if (error != null)
            {
                ExceptionDispatchInfo fault = error;
                error = null;
                fault.Throw();
            }
            return row;
        }

        /// <summary>
        /// Ends the script at the push it waits in, and waits until it has ended.
        /// </summary>
        public void Stop()
        {
            if (finished)
            {
                return;
            }
            stopped = true;
            resume.Release();
            ready.Wait();
        }

        /// <summary>
        /// Lets a script nobody reads any more end at its push, without waiting for it.
        /// </summary>
        public void Abandon()
        {
            if (finished || stopped)
            {
                return;
            }
            stopped = true;
            resume.Release();
        }

        private sealed class Stopped : Exception
        {
        }
    }
}

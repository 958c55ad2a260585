using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Threading;
using EvdeFen.Script;

namespace System.Data.CData.OData {
  /// <summary>
  /// Runs a script on a thread of its own and hands over the rows it pushes one at a time, as they
  /// are asked for. The script waits at each push until the next row is wanted, so it runs only
  /// while the caller waits in Next: an operation that reads pages asks for the next page once the
  /// rows before it have been read, and never while the caller does something else on the
  /// connection. Stop ends the script at the push it waits in.
  /// </summary>
  internal sealed class ScriptRowFeed {
    private readonly SemaphoreSlim resume = new SemaphoreSlim(0);
    private readonly SemaphoreSlim ready = new SemaphoreSlim(0);
    private ScriptItem row;
    private bool finished;
    private bool stopped;
    private ExceptionDispatchInfo error;

    /// <summary>run runs the script with the sink its rows are to be pushed to.</summary>
    public ScriptRowFeed(Action<Action<ScriptItem>> run) {
      CultureInfo culture = CultureInfo.CurrentCulture;
      CultureInfo uiCulture = CultureInfo.CurrentUICulture;
      Thread thread = new Thread(() => {
        Thread.CurrentThread.CurrentCulture = culture;
        Thread.CurrentThread.CurrentUICulture = uiCulture;
        resume.Wait();
        try {
          if (!stopped)
            run(Hand);
        }
        catch (Stopped) {
        }
        catch (Exception e) {
          error = ExceptionDispatchInfo.Capture(e);
        }
        row = null;
        finished = true;
        ready.Release();
      });
      thread.IsBackground = true;
      thread.Start();
    }

    private void Hand(ScriptItem item) {
      row = item;
      ready.Release();
      resume.Wait();
      if (stopped)
        throw new Stopped();
    }

    /// <summary>The next row the script pushes; null once it has ended. A fault of the script is thrown here.</summary>
    public ScriptItem Next() {
      if (finished)
        return null;
      resume.Release();
      ready.Wait();
      if (error != null)
        error.Throw();
      return row;
    }

    /// <summary>Ends the script at the push it waits in, and waits until it has ended.</summary>
    public void Stop() {
      if (finished)
        return;
      stopped = true;
      resume.Release();
      ready.Wait();
    }

    /// <summary>Lets a script nobody reads any more end at its push, without waiting for it.</summary>
    public void Abandon() {
      if (finished || stopped)
        return;
      stopped = true;
      resume.Release();
    }

    private sealed class Stopped : Exception {
    }
  }
}

using System;
using System.Diagnostics;
using System.Net.Sockets;

namespace Cluster.Failover {
  /// <summary>
  /// One channel to a server of the cluster. A channel is closed, open, or blocked for a while
  /// after a failed open or measurement; only open and closed channels can be selected. Opening reaches the server
  /// over TCP, so a server that does not answer fails the open with a FatalException.
  /// </summary>
  internal class TransportChannel {
    private const int StateClosed = 0;
    private const int StateOpen = 1;
    private const int StateBlocked = 2;
    /// <summary>How long a channel stays blocked after a failed open, in milliseconds.</summary>
    private const long BlockTime = 30000;
    private const int ConnectTimeout = 5000;

    private readonly ChannelDescriptor descriptor;
    private int state = StateClosed;
    private long blockedUntil;
    /// <summary>Not yet measured: 0, so that the best-response strategy can pick the channel.</summary>
    private long responseTime = 0;
    private bool transactionStateCurrent;

    public TransportChannel(ChannelDescriptor descriptor) {
      this.descriptor = descriptor;
    }

    /// <summary>The time now, in milliseconds.</summary>
    public static long CurrentTime() {
      return DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
    }

    public ChannelDescriptor GetDescriptor() {
      return descriptor;
    }

    public bool IsOpen() {
      return state == StateOpen;
    }

    public bool IsClosed() {
      return state == StateClosed;
    }

    public bool IsBlocked() {
      return state == StateBlocked;
    }

    public long GetBlockedUntil() {
      return blockedUntil;
    }

    public void Unblock() {
      if (state == StateBlocked)
        state = StateClosed;
    }

    /// <summary>
    /// Reaches the server; on failure the channel is blocked for a while and the failure is thrown
    /// as a FatalException, which the cluster takes as a reason to switch.
    /// </summary>
    public void Open() {
      try {
        responseTime = Connect();
        state = StateOpen;
        transactionStateCurrent = false;
      } catch (SocketException ex) {
        state = StateBlocked;
        blockedUntil = CurrentTime() + BlockTime;
        throw new FatalException("TransportChannel", "Could not reach " + descriptor + ": " + ex.Message, ex);
      }
    }

    public void Close() {
      if (state == StateOpen)
        state = StateClosed;
    }

    public void Shutdown() {
      state = StateClosed;
    }

    /// <summary>Marks the channel as the one in use.</summary>
    public void Activate() {
      if (state != StateOpen)
        Open();
    }

    public long GetResponseTime() {
      return responseTime;
    }

    public void SetResponseTime(long time) {
      responseTime = time;
    }

    /// <summary>The time a connection to the server takes, in milliseconds, or -1 when it fails (and the channel is blocked).</summary>
    public long MeasureResponseTime() {
      try {
        return Connect();
      } catch (SocketException) {
        state = StateBlocked;
        blockedUntil = CurrentTime() + BlockTime;
        return -1;
      }
    }

    /// <summary>True when the channel's transaction state is up to date.</summary>
    public bool IsTransactionStateCurrent() {
      return transactionStateCurrent;
    }

    /// <summary>Brings the channel's transaction state up to date: a new server holds no open transaction.</summary>
    public void UpdateTransactionState() {
      transactionStateCurrent = true;
    }

    private long Connect() {
      Stopwatch watch = Stopwatch.StartNew();
      using (TcpClient client = new TcpClient()) {
        IAsyncResult pending = client.BeginConnect(descriptor.Host, descriptor.Port, null, null);
        if (!pending.AsyncWaitHandle.WaitOne(ConnectTimeout))
          throw new SocketException((int)SocketError.TimedOut);
        client.EndConnect(pending);
      }
      return watch.ElapsedMilliseconds;
    }
  }
}

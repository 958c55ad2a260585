using System;

namespace ProviderMetadata
{
    /// <summary>
    /// The SSH engine under SshConnection: its settings are kept; it does not open SSH sessions
    /// here, so connecting (x), opening channels (Y, Ws, I) and sending refuse. UseSSH therefore
    /// fails with a DataAccessException.
    /// </summary>
    internal class SshClient : IDisposable
    {
        private readonly IConnectionCallbacks events;
        private string command;
        private int windowSize;
        private string keyFile;
        private string user;
        private int port;
        private string subsystem;
        private string terminalType;
        private int terminalWidth;
        private bool compression;
        private int idleTimeout;

        /// <summary>
        /// The callbacks are stored but never raised here, since no session is ever opened.
        /// </summary>
        public SshClient(IConnectionCallbacks events)
        {
            this.events = events;
        }

        /// <summary>
        /// These setters only store the value, with no range or null check. A later call overwrites
        /// an earlier one.
        /// </summary>
        public void D(string value) { command = value; }

        public void V(int value) { windowSize = value; }

        public void Wk(string value) { keyFile = value; }

        public void O(string value) { user = value; }

        public void b(int value) { port = value; }

        public void g(string value) { subsystem = value; }

        public void c(string value) { terminalType = value; }

        public void W(int value) { terminalWidth = value; }

        public void k(bool value) { compression = value; }

        public void WW(int seconds) { idleTimeout = seconds; }

        /// <summary>True when a session is open: never here.</summary>
        public bool J() { return false; }

        /// <summary>
        /// Always 0, since no session is open.
        /// </summary>
        public int R() { return 0; }

        public void V() { }

        /// <summary>
        /// Gives "" whatever setting is asked for.
        /// </summary>
        public string WR(string setting) { return ""; }

        /// <summary>
        /// This call and every channel and send call below throw before looking at any argument.
        /// Callers therefore get a DataAccessException, never an ArgumentException.
        /// </summary>
        public void x(int authMode, string host, string userName, string credential)
        {
            throw Refused();
        }

        public string Y(string host, int remotePort, string localHost, int localPort)
        {
            throw Refused();
        }

        public void Ws(string channel)
        {
            throw Refused();
        }

        public void I()
        {
            throw Refused();
        }

        public void R(string line)
        {
            throw Refused();
        }

        public void J(string text)
        {
            throw Refused();
        }

        public void J(string channel, byte[] buffer, int offset, int count)
        {
            throw Refused();
        }

        public void O(string channel, byte[] data)
        {
            throw Refused();
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// A new exception is made for each call, so each throw carries its own stack trace.
        /// </summary>
        private static DataAccessException Refused()
        {
            return new DataAccessException("SSH", "SSH tunnels are not available.");
        }
    }
}

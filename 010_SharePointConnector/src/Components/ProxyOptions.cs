namespace SharePointConnector
{
	/// <summary>
	/// The proxy settings a component's core holds (iy()): auth scheme (q), auto-detect (c),
	/// password (F), port (e), server (a), SSL mode (k), user (V).
	/// </summary>
	internal class ProxyOptions
	{
		public int AuthScheme;

		public bool AutoDetect;

		public string Server;

		public int Port;

		public string User;

		public int Ssl;

		public string Password;

		public void q(int value) { AuthScheme = value; }

		public void c(bool value) { AutoDetect = value; }

		public void F(string value) { Password = value; }

		public void e(int value) { Port = value; }

		public void a(string value) { Server = value; }

		public void k(int value) { Ssl = value; }

		public void V(string value) { User = value; }
	}
}

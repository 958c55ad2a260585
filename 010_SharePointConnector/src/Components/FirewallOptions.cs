namespace SharePointConnector
{
	/// <summary>
	/// The firewall settings a component's core holds (tV()): type (g), host (s), password (U), port (P), user (e).
	/// </summary>
	internal class FirewallOptions
	{
		public int Type;

		public string Host;

		public string User;

		public int Port;

		public string Password;

		public void g(int value) { Type = value; }

		public void s(string value) { Host = value; }

		public void U(string value) { Password = value; }

		public void P(int value) { Port = value; }

		public void e(string value) { User = value; }
	}
}

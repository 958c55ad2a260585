namespace SharePointConnector
{
	/// <summary>
	/// NativeProxySettings: compile-level declaration; members are added from its callers. Host
	/// and Port are the proxy's address, when one is given.
	/// </summary>
	internal class NativeProxySettings
	{
		public readonly string Host;
		public readonly int Port;

		public NativeProxySettings(string arg0, int arg1)
		{
			Host = arg0;
			Port = arg1;
		}
		public NativeProxySettings()
		{
		}
	}
}

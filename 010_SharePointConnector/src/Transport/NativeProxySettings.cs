namespace SharePointConnector
{
	/// <summary>
	/// NativeProxySettings: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class NativeProxySettings
	{
		public NativeProxySettings(string arg0, int arg1)
		{
		}
		public NativeProxySettings()
		{
		}
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// ICryptoEngine: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ICryptoEngine
	{
		object J();

		string w(string arg0);
		void O();
	}
}

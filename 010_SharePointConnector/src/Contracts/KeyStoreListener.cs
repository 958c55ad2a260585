namespace SharePointConnector
{
	/// <summary>
	/// KeyStoreListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface KeyStoreListener
	{
		void K(int arg0, string arg1);

		void m(long arg0, int arg1);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// KeyDerivationListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface KeyDerivationListener
	{
		void b(int arg0, string arg1);
	}
}

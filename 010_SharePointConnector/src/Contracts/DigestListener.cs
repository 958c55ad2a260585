namespace SharePointConnector
{
	/// <summary>
	/// DigestListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface DigestListener
	{
		void d(int arg0, string arg1);

		void j(long arg0, int arg1);
	}
}

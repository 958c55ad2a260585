namespace SharePointConnector
{
	/// <summary>
	/// CipherListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface CipherListener
	{
		void i(int arg0, string arg1);

		void v(long arg0, int arg1);
	}
}

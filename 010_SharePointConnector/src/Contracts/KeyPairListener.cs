namespace SharePointConnector
{
	/// <summary>
	/// KeyPairListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface KeyPairListener
	{
		void J(int arg0, string arg1);

		void S(string arg0, string arg1, string arg2, string arg3);

		void v(string arg0, string arg1, string arg2, byte[] arg3);
	}
}

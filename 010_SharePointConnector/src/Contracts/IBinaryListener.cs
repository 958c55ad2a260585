namespace SharePointConnector
{
	/// <summary>
	/// IBinaryListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IBinaryListener
	{
		void d(byte[] arg0);

		void L(int arg0, string arg1);

		void x(byte[] arg0);
	}
}

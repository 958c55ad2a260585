namespace SharePointConnector
{
	/// <summary>
	/// ArchiveListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ArchiveListener
	{
		void Am(string[] arg0, bool[] arg1);

		void AY(int arg0, bool[] arg1);

		void f(string arg0, int arg1, int arg2, string arg3, bool[] arg4);

		void jS(int arg0);

		void xW(byte[] arg0, string arg1, long arg2, int arg3);
	}
}

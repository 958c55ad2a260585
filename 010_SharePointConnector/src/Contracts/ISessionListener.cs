namespace SharePointConnector
{
	/// <summary>
	/// ISessionListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ISessionListener
	{
		void d(string arg0, string arg1, bool arg2, bool arg3, string arg4, string arg5, string arg6, string arg7);

		void p(string arg0, bool arg1, string arg2, string arg3, long arg4, string arg5);

		void pf(string arg0);

		void Qv(int arg0, string arg1);

		void xd(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void xx(string arg0, string arg1, string arg2, string arg3, string arg4);
	}
}

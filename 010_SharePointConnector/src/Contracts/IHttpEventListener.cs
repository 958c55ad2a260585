namespace SharePointConnector
{
	/// <summary>
	/// IHttpEventListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IHttpEventListener
	{
		void dW(int arg0, int arg1, bool[] arg2);

		void f(int arg0);

		void i(string arg0, string arg1, string arg2, int arg3, string arg4, long arg5, string arg6);

		void m(string arg0);

		void N(int arg0, string arg1, string arg2);

		void p(string arg0, string arg1);

		void x(int arg0, long arg1, int arg2, byte[] arg3);

		void x(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void xC(int arg0, long arg1, long arg2, int arg3);

		void xR(string arg0, string arg1, string arg2, int arg3);

		void Y(int arg0);

		void Y(int arg0, string arg1);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// ITransferListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ITransferListener
	{
		void Am(string arg0, int arg1, int arg2);

		void dW(int arg0, int arg1, bool[] arg2);

		void f(int arg0);

		void m(string arg0);

		void N(int arg0, string arg1, string arg2);

		void o(string arg0, string arg1, string arg2, bool arg3, int arg4);

		void p(string arg0, string arg1);

		void pQ(string arg0);

		void T(string arg0, string arg1, string arg2, string arg3, string arg4);

		void x(string arg0, string arg1, int arg2, string arg3, long arg4, string arg5, string arg6, string arg7, string arg8, bool arg9, bool arg10, int arg11);

		void x(int arg0, long arg1, int arg2, byte[] arg3);

		void x(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void xC(int arg0, long arg1, long arg2, int arg3);

		void Y(int arg0);

		void Y(int arg0, string arg1);
	}
}

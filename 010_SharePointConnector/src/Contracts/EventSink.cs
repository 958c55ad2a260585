namespace SharePointConnector
{
	/// <summary>
	/// EventSink: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface EventSink
	{
		void d(string arg0, string arg1, string arg2, string arg3, string arg4, bool arg5);

		void f(int arg0);

		void f(int arg0, string arg1);

		void f(string arg0, int arg1, string arg2);

		void G(string arg0, bool[] arg1);

		void i(string arg0, int arg1, string arg2);

		void m(string arg0);

		void m(int arg0, string arg1);

		void N(int arg0, string arg1, string arg2);

		void p(string arg0, string arg1);

		void x(int arg0, long arg1, int arg2, byte[] arg3);

		void x(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void Y(int arg0);

		void Y(int arg0, string arg1);
	}
}

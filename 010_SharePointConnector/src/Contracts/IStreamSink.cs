namespace SharePointConnector
{
	/// <summary>
	/// IStreamSink: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IStreamSink
	{
		void A(string arg0, byte[] arg1, string arg2, string arg3, string arg4, bool[] arg5);

		void E(string arg0, string arg1);

		void E(string arg0, int arg1, string arg2);

		void G(string arg0, int arg1, string arg2);

		void m(string arg0, int arg1, string arg2);

		void p(string arg0);

		void p(string arg0, byte[] arg1, bool arg2);

		void x(string arg0, string arg1, string arg2, int[] arg3, string[] arg4, string[] arg5, string[] arg6);

		void Y(string arg0, int arg1, bool[] arg2);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// IDataSink: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IDataSink
	{
		void C();

		void d(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void G(string arg0);

		void K(int arg0, string arg1);

		void L(byte[] arg0, bool arg1);

		void o(int arg0, string arg1);

		void S(int arg0, string arg1);

		void S(string arg0, int arg1, string arg2);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// IJsonSink: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IJsonSink
	{
		void B();

		void E(string arg0);

		void K(string arg0);

		void L(string arg0);

		void o(string arg0);

		void Q();

		void S(string arg0);

		void T(int arg0, string arg1);
	}
}

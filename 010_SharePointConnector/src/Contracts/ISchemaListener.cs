namespace SharePointConnector
{
	/// <summary>
	/// ISchemaListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ISchemaListener
	{
		void a(string arg0, string[] arg1);

		void e(string arg0, string arg1);

		void e(string arg0, string arg1, string arg2, bool arg3);

		void F(string arg0);

		void g(string arg0, string arg1, string arg2, bool arg3);

		void i(string arg0);

		void K(string arg0);

		void L(string arg0, string arg1);

		void P(string arg0);

		void q(int arg0, string arg1);

		void s(string arg0);

		void W(string arg0);

		void X(string arg0);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// IWriterSettings: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IWriterSettings
	{
		void a(string arg0);

		void U(string arg0);

		void w(bool arg0);

		void X(bool arg0);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// FileWriterListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface FileWriterListener
	{
		void A(int arg0, string arg1);

		void J(int arg0);
	}
}

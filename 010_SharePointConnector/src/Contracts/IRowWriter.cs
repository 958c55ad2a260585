namespace SharePointConnector
{
	/// <summary>
	/// IRowWriter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IRowWriter
	{
		void K(char[] arg0, int arg1, int arg2);

		void N();
	}
}

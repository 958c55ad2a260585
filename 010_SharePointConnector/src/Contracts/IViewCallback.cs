namespace SharePointConnector
{
	/// <summary>
	/// IViewCallback: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IViewCallback
	{
		void pm(string arg0);

		void QZ(int arg0, string arg1);

		void xA(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void xW(string arg0, string arg1, string arg2, string arg3, bool arg4);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// IChannelListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IChannelListener
	{
		void BH(int arg0, string arg1);

		void pp(string arg0);

		void xC(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void xj(string arg0, int arg1, bool arg2, bool arg3, string arg4);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// ChannelBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ChannelBase
	{
		public void BS(int arg0, string arg1)
		{
			throw new System.NotImplementedException("ChannelBase.BS");
		}

		public void xS(string arg0, int arg1, bool arg2, bool arg3, string arg4)
		{
			throw new System.NotImplementedException("ChannelBase.xS");
		}
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// ConnectionBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ConnectionBase
	{
		public void BE(int arg0, string arg1)
		{
			throw new System.NotImplementedException("ConnectionBase.BE");
		}

		public void dQ(int arg0, string arg1, string arg2, string arg3)
		{
			throw new System.NotImplementedException("ConnectionBase.dQ");
		}

		public void Ev(string arg0)
		{
			throw new System.NotImplementedException("ConnectionBase.Ev");
		}
	}
}

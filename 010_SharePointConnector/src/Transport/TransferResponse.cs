namespace SharePointConnector
{
	/// <summary>
	/// TransferResponse: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TransferResponse
	{
		public void N(int arg0, string arg1, string arg2)
		{
			throw new System.NotImplementedException("TransferResponse.N");
		}

		public void x(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4)
		{
			throw new System.NotImplementedException("TransferResponse.x");
		}
	}
}

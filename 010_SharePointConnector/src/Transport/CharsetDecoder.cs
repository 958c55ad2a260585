namespace SharePointConnector
{
	/// <summary>
	/// CharsetDecoder: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class CharsetDecoder
	{
		public CharsetDecoder(string arg0, object arg1)
		{
		}

		public void J()
		{
			throw new System.NotImplementedException("CharsetDecoder.J");
		}

		public void V(byte[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("CharsetDecoder.V");
		}
	}
}

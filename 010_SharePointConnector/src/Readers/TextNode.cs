namespace SharePointConnector
{
	/// <summary>
	/// TextNode: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TextNode
	{
		public string P()
		{
			throw new System.NotImplementedException("TextNode.P");
		}

		public string s()
		{
			throw new System.NotImplementedException("TextNode.s");
		}

		public string U()
		{
			throw new System.NotImplementedException("TextNode.U");
		}

		public string w()
		{
			throw new System.NotImplementedException("TextNode.w");
		}
	}
}

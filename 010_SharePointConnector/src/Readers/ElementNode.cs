namespace SharePointConnector
{
	/// <summary>
	/// ElementNode: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ElementNode
	{
		public string c()
		{
			throw new System.NotImplementedException("ElementNode.c");
		}

		public string J()
		{
			throw new System.NotImplementedException("ElementNode.J");
		}

		public string l()
		{
			throw new System.NotImplementedException("ElementNode.l");
		}

		public string P()
		{
			throw new System.NotImplementedException("ElementNode.P");
		}
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// AttributeNode: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AttributeNode
	{
		public string a()
		{
			throw new System.NotImplementedException("AttributeNode.a");
		}

		public string P()
		{
			throw new System.NotImplementedException("AttributeNode.P");
		}
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// HeaderItem: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class HeaderItem
	{
		public string D()
		{
			throw new System.NotImplementedException("HeaderItem.D");
		}

		public string O()
		{
			throw new System.NotImplementedException("HeaderItem.O");
		}
	}
}

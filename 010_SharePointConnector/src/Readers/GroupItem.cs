namespace SharePointConnector
{
	/// <summary>
	/// GroupItem: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class GroupItem
	{
		public string M()
		{
			throw new System.NotImplementedException("GroupItem.M");
		}

		public void M(string arg0)
		{
			throw new System.NotImplementedException("GroupItem.M");
		}

		public string O()
		{
			throw new System.NotImplementedException("GroupItem.O");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("GroupItem.O");
		}

		public string P()
		{
			throw new System.NotImplementedException("GroupItem.P");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("GroupItem.U");
		}

		public string V()
		{
			throw new System.NotImplementedException("GroupItem.V");
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("GroupItem.w");
		}
	}
}

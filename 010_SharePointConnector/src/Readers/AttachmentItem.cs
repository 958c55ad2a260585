namespace SharePointConnector
{
	/// <summary>
	/// AttachmentItem: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AttachmentItem
	{
		public AttachmentItem(string arg0, SharePointConnector.NativeStream arg1)
		{
		}
		public long D()
		{
			throw new System.NotImplementedException("AttachmentItem.D");
		}

		public void I(string arg0)
		{
			throw new System.NotImplementedException("AttachmentItem.I");
		}

		public long l()
		{
			throw new System.NotImplementedException("AttachmentItem.l");
		}

		public string M()
		{
			throw new System.NotImplementedException("AttachmentItem.M");
		}

		public long q()
		{
			throw new System.NotImplementedException("AttachmentItem.q");
		}
	}
}

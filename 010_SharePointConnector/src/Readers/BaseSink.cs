namespace SharePointConnector
{
	/// <summary>
	/// BaseSink: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class BaseSink
	{
		public virtual void Flush() { }
		public long Handle;

		public BaseSink Inner;
		public void Close(SharePointConnector.CloseMode arg0)
		{
			throw new System.NotImplementedException("BaseSink.Close");
		}

		public void Open()
		{
			throw new System.NotImplementedException("BaseSink.Open");
		}

		public void Reset()
		{
			throw new System.NotImplementedException("BaseSink.Reset");
		}

		public void SetEnabled(bool arg0)
		{
			throw new System.NotImplementedException("BaseSink.SetEnabled");
		}

		public void SetHandle(long arg0)
		{
			throw new System.NotImplementedException("BaseSink.SetHandle");
		}

		public void SetLength(int arg0)
		{
			throw new System.NotImplementedException("BaseSink.SetLength");
		}

		public void SetName(string arg0)
		{
			throw new System.NotImplementedException("BaseSink.SetName");
		}

		public void SetPosition(int arg0)
		{
			throw new System.NotImplementedException("BaseSink.SetPosition");
		}

		public void SetVisible(bool arg0)
		{
			throw new System.NotImplementedException("BaseSink.SetVisible");
		}

		public void Start()
		{
			throw new System.NotImplementedException("BaseSink.Start");
		}

		public void Write(byte[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("BaseSink.Write");
		}
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// ISink: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ISink
	{
		void Close(SharePointConnector.CloseMode arg0);

		void Flush();

		void Open();

		void SetEnabled(bool arg0);

		void SetHandle(long arg0);

		void SetLength(int arg0);

		void SetName(string arg0);

		void SetPosition(int arg0);

		void SetVisible(bool arg0);

		void Start();

		void Write(byte[] arg0, int arg1, int arg2);
	}
}

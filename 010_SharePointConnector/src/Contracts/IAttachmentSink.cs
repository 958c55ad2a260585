namespace SharePointConnector
{
	/// <summary>
	/// IAttachmentSink: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IAttachmentSink
	{
		void pB(string arg0);

		void pi(string arg0);

		void QT(int arg0, string arg1);

		void u(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void xZ(int arg0, string arg1, string arg2, string arg3);
	}
}

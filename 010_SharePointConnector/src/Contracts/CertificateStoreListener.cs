namespace SharePointConnector
{
	/// <summary>
	/// CertificateStoreListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface CertificateStoreListener
	{
		void A(byte[] arg0, string arg1, string arg2, string arg3, bool arg4);

		void d(string arg0, int arg1, string arg2, int arg3);

		void L(int arg0, string arg1, string arg2);

		void R(int arg0, string arg1);

		void v(string arg0);

		void W(byte[] arg0, string arg1, string arg2, string arg3, int arg4, int arg5);
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// IListCallback: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IListCallback
	{
		void dH(string arg0, string arg1, string arg2, string arg3);

		void H(string arg0, int arg1, int arg2, string arg3, string arg4, string arg5, string arg6, int arg7, string arg8);

		void pN(string arg0);

		void QR(string arg0, string arg1);

		void Qu(int arg0, string arg1);

		void R(string arg0, string arg1, string arg2, bool arg3, string arg4);

		void v(string arg0, string arg1, string arg2, string arg3, string arg4);

		void xH(byte[] arg0, string arg1, string arg2, string arg3, bool[] arg4);

		void Z(string arg0, string arg1, string arg2, string arg3, int arg4);
	}
}

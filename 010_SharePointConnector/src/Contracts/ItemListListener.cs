namespace SharePointConnector
{
	/// <summary>
	/// ItemListListener: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface ItemListListener
	{
		void C(int arg0, string arg1, byte[] arg2);

		void G(int arg0);

		void k(int arg0, string arg1);
	}
}

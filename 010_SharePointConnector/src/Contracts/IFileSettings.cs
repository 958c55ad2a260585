namespace SharePointConnector
{
	/// <summary>
	/// IFileSettings: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IFileSettings
	{
		void h(int arg0);
	}
}

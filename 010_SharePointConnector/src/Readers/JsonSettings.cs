namespace SharePointConnector
{
	/// <summary>
	/// JsonSettings: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonSettings
	{
		public object w()
		{
			throw new System.NotImplementedException("JsonSettings.w");
		}
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// FeatureType: compile-level declaration; members are added from its callers.
	/// </summary>
	internal enum FeatureType
	{
		Default
	}
}

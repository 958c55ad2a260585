namespace SharePointConnector
{
	/// <summary>
	/// AuthMode2: compile-level declaration; members are added from its callers.
	/// </summary>
	internal enum AuthMode2
	{
		OAuth2,
		OAuth1,
		ExternalOAuth,
		InternalOAuth,
		SingleSignOn
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// AuthenticatorBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AuthenticatorBase
	{
		public object JsonValue;
	}
}

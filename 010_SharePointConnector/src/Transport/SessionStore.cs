namespace SharePointConnector
{
	/// <summary>
	/// The connection's state store under the name JsonGetOperation2 and OktaAuthenticator use.
	/// </summary>
	internal class SessionStore : StateStore
	{
	}
}

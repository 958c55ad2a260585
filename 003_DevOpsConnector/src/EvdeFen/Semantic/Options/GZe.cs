using DevOpsConnector;

namespace EvdeFen.Semantic.Options {
	/// <summary>
	/// The RefreshOAuthAccessToken operation: trades a refresh token for a new access token.
	/// </summary>
	internal class GZe {
	}
}

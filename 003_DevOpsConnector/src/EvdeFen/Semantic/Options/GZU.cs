using DevOpsConnector;

namespace EvdeFen.Semantic.Options {
	/// <summary>
	/// The GetOAuthAuthorizationURL operation: builds the URL where the user grants access.
	/// </summary>
	internal class GZU {
	}
}

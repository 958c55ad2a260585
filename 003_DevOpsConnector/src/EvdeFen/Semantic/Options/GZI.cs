using DevOpsConnector;

namespace EvdeFen.Semantic.Options {
	/// <summary>
	/// The GetOAuthAccessToken operation: sends the token request. Apply lets a connector add its
	/// own fields to the request body before it goes out.
	/// </summary>
	internal class GZI {
		public virtual void Apply(IRequestContext context, byG body) {
		}
	}
}

using System.Diagnostics.CodeAnalysis;

using EvdeFen;

using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	// Adds the resource parameter to the request body when it is given
	internal class ResourceParameterHandler : GetOAuthAccessTokenOperation {
		public override void Apply(IRequestContext context, TokenRequestBody body) {
			// The resource is added only when it is not empty.
			if (!StringUtil.QL(context.DD("resource"))) {
				body.Fields().G("resource", context.DD("resource"));
			}
		}
	}
}

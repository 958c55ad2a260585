using System;
using System.Text;
using DevOpsConnector;
using EvdeFen.Sql;

namespace EvdeFen.Semantic.Options {
	/// <summary>
	/// The GetOAuthAccessToken operation: sends the token request (the authorization code grant,
	/// with the procedure's Verifier as the code) to the access_token_url the connector wrote, and
	/// returns the tokens. Apply lets a connector add its own fields to the request body before it
	/// goes out.
	/// </summary>
	internal class GetOAuthAccessTokenOperation {
		public virtual void Apply(IRequestContext context, TokenRequestBody body) {
		}

		public void Execute(IRequestContext context) {
			TokenRequestBody body = new TokenRequestBody();
			body.Fields().G("grant_type", "authorization_code");
			body.Fields().G("code", context.DD("Verifier"));
			body.Fields().G("redirect_uri", StringUtil.yG(context.DD("CallbackUrl"), context.DD("callbackurl")));
			RefreshOAuthAccessTokenOperation.Send(context, body, this);
		}
	}
}

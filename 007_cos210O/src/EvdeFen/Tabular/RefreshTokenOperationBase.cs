using System;
using cos210O;
using EvdeFen.Core.SystemProcedures.Net.OAuth;

namespace EvdeFen.Tabular {
	/// <summary>
	/// Base of the token refresh operation: Rq adds the part's settings, then the held refresh
	/// token is exchanged for a new access token, returned as one row.
	/// </summary>
	internal class RefreshTokenOperationBase : IOperation {
		public void lj(OperationContext context) {
			OAuthCallSettings settings = OAuthCallSettings.FK(context);
			Rq(context, settings);
			OAuthTokenRequests.X(settings, context, true);
			context.Pw("OAuthAccessToken", settings.tO());
			context.Pw("OAuthRefreshToken", settings.ww());
			context.Pw("ExpiresIn", settings.wk());
			context.FO();
		}

		public virtual void Rq(OperationContext request, OAuthCallSettings settings) {
		}

		public string eI() {
			return "";
		}
	}
}

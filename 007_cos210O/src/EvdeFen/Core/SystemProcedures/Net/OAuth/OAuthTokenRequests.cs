using System;
using System.Text;
using cos210O;
using EvdeFen.Tabular;

namespace EvdeFen.Core.SystemProcedures.Net.OAuth {
	/// <summary>
	/// The OAuth token requests: X asks the token endpoint for a token with the verifier or the
	/// client credentials (or the refresh token when refresh is set) and keeps the answer in the settings.
	/// </summary>
	internal static class OAuthTokenRequests {
		public static bool X(OAuthCallSettings settings, OperationContext context) {
			return Request(settings, context, false);
		}

		public static void X(OAuthCallSettings settings, OperationContext context, bool refresh) {
			if (refresh && !string.IsNullOrEmpty(settings.ww())) {
				Request(settings, context, true);
			}
		}

		private static bool Request(OAuthCallSettings settings, OperationContext context, bool refresh) {
			StringBuilder body = new StringBuilder();
			// A verifier (the code the authorization URL handed back) is exchanged for tokens;
			// without one the client's own credentials are used.
			string verifier = refresh ? null : context.FN("verifier");
			Append(body, "grant_type", refresh ? "refresh_token" : (string.IsNullOrEmpty(verifier) ? "client_credentials" : "authorization_code"));
			Append(body, "client_id", settings.te());
			Append(body, "client_secret", settings.Secret());
			if (refresh) {
				Append(body, "refresh_token", settings.ww());
			} else if (!string.IsNullOrEmpty(verifier)) {
				Append(body, "code", verifier);
				Append(body, "redirect_uri", context.FN("callbackurl"));
			}
			foreach (System.Collections.Generic.KeyValuePair<string, string> entry in settings.tk()) {
				Append(body, entry.Key, entry.Value);
			}
			OperationItem request = context.FR();
			Bc.CopyAttributes(context.Fe(), request, false);
			request.RF("url", settings.TokenUrl());
			request.RF("method", "POST");
			request.RF("postdata", body.ToString());
			request.RF("contenttype", "application/x-www-form-urlencoded");
			request.RF("repeatElementXPath", "/json");
			OperationItem[] answer = context.PI(new JsonRequestOperation(), request);
			if (answer.Length == 0 || string.IsNullOrEmpty(answer[0].Fj("access_token"))) {
				return false;
			}
			settings.Take(answer[0].Fj("access_token"), answer[0].Fj("refresh_token"), answer[0].Fj("expires_in"));
			return true;
		}

		private static void Append(StringBuilder body, string name, string value) {
			if (string.IsNullOrEmpty(value)) {
				return;
			}
			if (body.Length > 0) {
				body.Append('&');
			}
			body.Append(Uri.EscapeDataString(name)).Append('=').Append(Uri.EscapeDataString(value));
		}
	}
}

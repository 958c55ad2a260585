using System;

namespace DevOpsConnector {
	/// <summary>
	/// The Microsoft sign-in addresses of an Azure environment (GLOBAL, CHINA, GERMANY, USGOVT,
	/// USGOVTDOD) for a tenant: AuthorizeUrl the authorization URL, TokenUrl the token URL; version 1 uses the
	/// oauth2 endpoints, 2 the oauth2/v2.0 ones.
	/// </summary>
	internal static class AzureLoginUrls {
		public static string AuthorizeUrl(string environment, string tenant, int version) {
			return Host(environment) + "/" + tenant + (version == 2 ? "/oauth2/v2.0/authorize" : "/oauth2/authorize");
		}

		public static string TokenUrl(string environment, string tenant, int version) {
			return Host(environment) + "/" + tenant + (version == 2 ? "/oauth2/v2.0/token" : "/oauth2/token");
		}

		private static string Host(string environment) {
			switch ((environment ?? "GLOBAL").ToUpperInvariant()) {
				case "CHINA": return "https://login.chinacloudapi.cn";
				case "GERMANY": return "https://login.microsoftonline.de";
				case "USGOVT":
				case "USGOVTDOD": return "https://login.microsoftonline.us";
				default: return "https://login.microsoftonline.com";
			}
		}
	}
}

using System;
namespace DevOpsConnector {
	/// <summary>
	/// The settings of one OAuth sign-in: the authorization URL and request row it starts from,
	/// the token URL (p) and login URL (e), and whether the product's own callback is used (dhl).
	/// J names the tenant connection property.
	/// </summary>
	internal class AuthSettings {
		public const string J = "AzureTenant";

		public string AuthUrl;
		public DataRow2 Request;
		public string p;
		public string e;
		public bool dhl;

		public AuthSettings(string authUrl, DataRow2 request) {
			this.AuthUrl = authUrl;
			this.Request = request;
		}
		internal dynamic q(IRequestContext a0, DataRow2 a1) { throw new NotImplementedException("AuthSettings.q"); }
		internal dynamic k(IRequestContext a0, DataRow2 a1) { throw new NotImplementedException("AuthSettings.k"); }
	}
}

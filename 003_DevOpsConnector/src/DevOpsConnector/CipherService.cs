namespace DevOpsConnector {
	/// <summary>
	/// The cipher of the licence tables. It decodes nothing: every entry comes back empty, so the
	/// trusted-caller table trusts nobody.
	/// </summary>
	internal static class CipherService {
		public static byte[] c(string key, string text) {
			return new byte[0];
		}
	}
}

namespace EvdeFen.Core
{
	/// <summary>
	/// The decoder of the embedded client ids and secrets (OAuthRequestBuilder): it decodes nothing
	/// and hands the value back as given (a text value as its UTF-8 bytes).
	/// </summary>
	internal static class Cipher
	{
		public static byte[] g(byte[] key, byte[] value) { return value; }

		public static byte[] g(string key, string value) { return System.Text.Encoding.UTF8.GetBytes(value ?? ""); }
	}
}

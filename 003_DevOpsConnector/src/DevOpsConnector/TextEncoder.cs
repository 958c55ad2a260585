using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// Turns licence text into bytes, one byte per character.
	/// </summary>
	internal static class TextEncoder {
		public static byte[] d(string text) {
			return Encoding.ASCII.GetBytes(text ?? "");
		}
	}
}

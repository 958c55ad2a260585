using System;
using System.Security.Cryptography;
using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// A hash of a row's key values, added one at a time: the SHA-256 of the values, each
	/// followed by a separator, in hex.
	/// </summary>
	internal class KeyHasher {
		private readonly StringBuilder values = new StringBuilder();

		public void Add(string value) {
			values.Append(value).Append('\u0001');
		}

		public string GetHash() {
			using (SHA256 sha = SHA256.Create()) {
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(values.ToString()));
				return BitConverter.ToString(hash).Replace("-", "");
			}
		}
	}
}

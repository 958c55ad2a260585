using System;
using System.Security.Cryptography;
using System.Text;

namespace dcp210L {
	/// <summary>
	/// The block cipher PasswordCipher uses: AES with a 16-byte key (R or b), a mode (J: 1 is
	/// ECB, others CBC with a zero IV) and a padding (p: 0 is PKCS7, others none); A gives the
	/// input, p() encrypts and X() decrypts it, c() returns the output.
	/// </summary>
	internal sealed class LSA {
		private byte[] key;
		private CipherMode mode = CipherMode.CBC;
		private PaddingMode padding = PaddingMode.PKCS7;
		private byte[] input;
		private byte[] output;

		public void R(byte[] data, int offset, int length) {
			key = new byte[length];
			Array.Copy(data, offset, key, 0, length);
		}

		public void b(string password) {
			key = Encoding.UTF8.GetBytes(password);
		}

		public void J(int mode) {
			this.mode = mode == 1 ? CipherMode.ECB : CipherMode.CBC;
		}

		public void p(int padding) {
			this.padding = padding == 0 ? PaddingMode.PKCS7 : PaddingMode.None;
		}

		public void A(byte[] data) {
			input = data;
		}

		public void p() {
			output = Run(true);
		}

		public void X() {
			output = Run(false);
		}

		public byte[] c() {
			return output;
		}

		private byte[] Run(bool encrypt) {
			using (Aes aes = Aes.Create()) {
				aes.Key = key;
				aes.Mode = mode;
				aes.Padding = padding;
				aes.IV = new byte[16];
				using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor()) {
					return transform.TransformFinalBlock(input, 0, input.Length);
				}
			}
		}
	}
}

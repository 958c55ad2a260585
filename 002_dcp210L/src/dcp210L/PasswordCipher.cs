/*
 * Encrypts a byte array under a password and returns the result as a string, and turns such a
 * string back into bytes. Both directions reject passwords longer than 16 characters and pad
 * shorter ones with spaces to exactly 16.
 */
using System;
namespace dcp210L
{
	internal class PasswordCipher
	{
		private static LSP sharedProvider = new LSP();

		public static string Encrypt(string password, byte[] data)
		{
			if (password.Length > 16)
			{
				throw new System.Exception("The password of encrypt should be less than 16 bit.");
			}
			// Shorter passwords get trailing spaces, so "abc" becomes "abc" followed by 13 spaces.
			if (password.Length < 16)
			{
				password = PasswordCipher.PadRight(password, ' ', 16);
			}
			string result;
			try
			{
				LSA cipher = new LSA();
				byte[] keyBytes = tZ.xj(password, "utf-8");
				cipher.R(keyBytes, 0, keyBytes.Length);
				cipher.J(1);
				cipher.p(0);
				cipher.A(data);
				cipher.p();
				byte[] output = cipher.c();
				result = tZ.QX(output);
			}
			catch (System.Exception ex)
			{
				// Any failure inside the cipher is rethrown as a new exception that keeps only the
				// inner message.
				throw new System.Exception("Unable to decrypt value: " + ex.Message);
			}
			return result;
		}

		public static byte[] Decrypt(string password, string encoded)
		{
			if (password.Length > 16)
			{
				throw new System.Exception("The password of decrypt should be less than 16 bit.");
			}
			// The password is padded the same way as in Encrypt.
			if (password.Length < 16)
			{
				password = PasswordCipher.PadRight(password, ' ', 16);
			}
			byte[] result;
			try
			{
				LSA cipher = new LSA();
				cipher.J(1);
				cipher.p(0);
				cipher.b(password);
				cipher.A(tZ.QP(encoded));
				cipher.X();
				byte[] output = cipher.c();
				result = output;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Unable to decrypt value: " + ex.Message);
			}
			return result;
		}

		public static string PadRight(string value, char padding, int length)
		{
			string text = value;
			int count = value.Length;
			// One padding character is appended per pass until the length is reached, so a value
			// already at or past that length comes back unchanged.
			while (count < length)
			{
				text += padding;
				count++;
			}
			return text;
		}
	}
}

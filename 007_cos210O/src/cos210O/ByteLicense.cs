/*
 * Wraps a raw byte key as a License; after Dispose clears the key, LicenseKey returns an empty
 * string.
 */
using System.ComponentModel;

namespace cos210O
{
	internal class ByteLicense : License
	{
		public byte[] Key;

		public ByteLicense(byte[] key)
		{
			Key = key;
		}

		public override string LicenseKey
		{
			get
			{
				if (Key == null)
					return "";
				return jAm.lP(Key, 0, Key.Length);
			}
		}

		public override void Dispose()
		{
			Key = null;
		}
	}
}

/*
 * Performs two-stage byte encryption through CipherContext. Encrypt draws a fresh 32-byte salt and
 * a fresh 16-byte IV from RandomByteSource on every call. It runs two EncryptBytes passes and
 * joins the IV, the second result and the first result into one array. Decrypt cuts its input at
 * offsets 16 and 48 and runs two DecryptBytes passes, the first producing the key argument of the
 * second.
 */
using System;
using System.Security.Cryptography;

namespace DevOpsConnector {
    internal class CipherHelper {
        public byte[] Encrypt(byte[] text, byte[] password) {
            byte[] IV = new byte[16];
            byte[] salt = GenerateRandomBytes(32);
            byte[] initializationVector = GenerateRandomBytes(16);

            // IV is never filled, so this pass runs under a zero-filled 16-byte IV, with the salt
            // as the key argument and the password as the data.
            byte[] derivedKeyBytes = EncryptBytes(salt, IV, password); 

            // This pass passes the input text as the key argument and the salt as the data.
            byte[] encryptedText = EncryptBytes(text, initializationVector, salt);

            // If the two results are n and m bytes long, the output is 16 + n + m bytes: the IV,
            // then the salt pass, then the password pass.
            byte[] output = Concatenate(initializationVector, encryptedText, derivedKeyBytes);
            return output;
        }
        /// <summary>
        /// Reads bytes 0–15, bytes 16–47 and the rest as three separate parts; an input shorter
        /// than 48 bytes makes a Slice call throw.
        /// </summary>
        public byte[] Decrypt(byte[] password, byte[] encryptedText) {
            byte[] IV = new byte[16];

            byte[] saltBytes = Slice(encryptedText, 0, 16);
            byte[] initializationVectorBytes = Slice(encryptedText, 16, 32);
            byte[] encryptedTextBytes =
              Slice(encryptedText, 48, encryptedText.Length - 16 - 32);

            // The first pass yields the key for the second, which runs under the zero-filled IV.
            // An input of exactly 48 bytes leaves an empty body, so the result is an empty array.
            byte[] encryptedTextBytes2 = DecryptBytes(password, saltBytes, initializationVectorBytes);
            byte[] encryptedTextBytes3 = DecryptBytes(encryptedTextBytes2, IV,  encryptedTextBytes);

            byte[] data = encryptedTextBytes3;
            return data;
        }
        private byte[] GenerateRandomBytes(int count) {
            RandomByteSource source = new RandomByteSource();
            source.q(count);
            source.T();
            byte[] result = source.S();

            return result;
        }
        private byte[] Concatenate(byte[] initializationVectorBytes, byte[] encryptedTextBytes, byte[] saltBytes) {

            byte[] output = new byte[initializationVectorBytes.Length + encryptedTextBytes.Length + saltBytes.Length];
            System.Array.Copy(initializationVectorBytes, 0, output, 0,                                          initializationVectorBytes.Length);
            System.Array.Copy(encryptedTextBytes, 0, output, initializationVectorBytes.Length,                  encryptedTextBytes.Length);
            System.Array.Copy(saltBytes, 0, output, initializationVectorBytes.Length + encryptedTextBytes.Length,  saltBytes.Length);

            byte[] response = output;
            return response;
        }
        private byte[] Slice(byte[] source, int startIndex, int length) {
            byte[] output = new byte[length];
            System.Array.Copy(source, startIndex, output, 0, length);

            byte[] response = output;
            return response;
        }
        
        /// <summary>
        /// Null or empty data returns a new empty array before any CipherContext is made.
        /// DecryptBytes follows the same steps except that it calls q where this calls L.
        /// </summary>
        private byte[] EncryptBytes(byte[] key, byte[] iv, byte[] data) {
            byte[] payload;

            if (data == null || data.Length <= 0) {
                payload = new byte[0];
                return payload;
            }
            CipherContext cipher = CreateCipher();
            cipher.P(key);
            cipher.T(iv);
            cipher.y(data);
            cipher.L();
            payload = cipher.k();

            return payload;
        }
        private byte[] DecryptBytes( byte[] key, byte[] iv, byte[] data) {
            byte[] payload;

            if (data == null || data.Length <= 0) {
                payload = new byte[0];
                return payload;
            }
            CipherContext cipher = CreateCipher();
            cipher.P(key);
            cipher.T(iv);
            cipher.y(data);
            cipher.q();
            payload = cipher.k();

            return payload;
        }
        /// <summary>
        /// Every pass in both directions gets its context from here, so all of them share the same
        /// w(2) and d(3) setup.
        /// </summary>
        private CipherContext CreateCipher() {
       
            CipherContext cipher = new CipherContext();
            cipher.w(2);
            cipher.d(3);
            CipherContext result = cipher;
            return result;
        }


    }
}

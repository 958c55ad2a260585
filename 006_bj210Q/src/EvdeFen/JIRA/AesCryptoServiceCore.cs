using System;
using System.Security.Cryptography;

namespace EvdeFen.JIRA {
    /// <summary>The AES decryptor.</summary>
    class AesCryptoServiceCore : AesTransformCore {
        /// <summary>
        /// Passing false makes every mode run in its decrypting direction.
        /// </summary>
        public AesCryptoServiceCore(byte[] rgbKey, byte[] rgbIV, CipherMode mode, PaddingMode padding, int feedbackSize)
            : base(rgbKey, rgbIV, mode, padding, feedbackSize, false) {
        }
    }
}

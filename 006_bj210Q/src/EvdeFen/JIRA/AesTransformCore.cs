using System;
using System.Security.Cryptography;

namespace EvdeFen.JIRA {
    /// <summary>
    /// AES in the block modes of BaseTransform, the block function being the platform's AES. The
    /// encryptor and decryptor differ in the direction of each mode.
    /// </summary>
    class AesTransformCore : BaseTransform {
        protected readonly ICryptoTransform _encryptBlock;
        protected readonly ICryptoTransform _decryptBlock;
        protected readonly bool _encrypting;

        public AesTransformCore(byte[] rgbKey, byte[] rgbIV, CipherMode mode, PaddingMode padding, int feedbackSize)
            : this(rgbKey, rgbIV, mode, padding, feedbackSize, true) {
        }

        protected AesTransformCore(byte[] rgbKey, byte[] rgbIV, CipherMode mode, PaddingMode padding, int feedbackSize, bool encrypting)
            : base(rgbIV, 16, 16, mode, padding, feedbackSize) {
            // ECB with no padding gives a bare one-block AES function. Chaining and padding are
            // done in this class.
            var aes = new AesManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None, Key = rgbKey };
            _encryptBlock = aes.CreateEncryptor();
            _decryptBlock = aes.CreateDecryptor();
            _encrypting = encrypting;
            _canTransformMultipleBlocks = true;
            // The feedback register _Xn changes as data passes, so after one message the transform
            // no longer starts from the IV.
            _canReuseTransform = false;
        }

        /// <summary>
        /// This always reads 16 bytes from offset, so the input must hold a full block there.
        /// </summary>
        private byte[] Block(ICryptoTransform transform, byte[] input, int offset) {
            byte[] output = new byte[16];
            transform.TransformBlock(input, offset, 16, output, 0);
            return output;
        }

        protected override void ECB(byte[] input, int inOff, int count, byte[] output, int outOff) {
            // The count is taken as a multiple of 16.
            for (int i = 0; i < count; i += 16) {
                Buffer.BlockCopy(Block(_encrypting ? _encryptBlock : _decryptBlock, input, inOff + i), 0, output, outOff + i, 16);
            }
        }

        protected override void CBC(byte[] input, int inOff, int count, byte[] output, int outOff) {
            for (int i = 0; i < count; i += 16) {
                if (_encrypting) {
                    byte[] x = new byte[16];
                    for (int j = 0; j < 16; j++) { x[j] = (byte)(input[inOff + i + j] ^ _Xn[j]); }
                    // When encrypting, the ciphertext block becomes the next chaining value.
                    _Xn = Block(_encryptBlock, x, 0);
                    Buffer.BlockCopy(_Xn, 0, output, outOff + i, 16);
                } else {
                    byte[] c = new byte[16];
                    // The ciphertext is copied before output is written, so chaining stays right
                    // when input and output are the same buffer.
                    Buffer.BlockCopy(input, inOff + i, c, 0, 16);
                    byte[] d = Block(_decryptBlock, c, 0);
                    for (int j = 0; j < 16; j++) { output[outOff + i + j] = (byte)(d[j] ^ _Xn[j]); }
                    _Xn = c;
                }
            }
        }

        protected override void CFB(byte[] input, int inOff, int count, byte[] output, int outOff) {
            for (int i = 0; i < count; i += 16) {
                // CFB and OFB use the encrypt direction of AES both ways.
                byte[] ks = Block(_encryptBlock, _Xn, 0);
                // A trailing partial block handles only n bytes, and the rest of next stays zero.
                // With a count of 20, the second pass handles 4 bytes.
                int n = Math.Min(16, count - i);
                byte[] next = new byte[16];
                for (int j = 0; j < n; j++) {
                    byte c = (byte)(input[inOff + i + j] ^ ks[j]);
                    output[outOff + i + j] = c;
                    // The feedback is the ciphertext: the output when encrypting and the input
                    // when decrypting.
                    next[j] = _encrypting ? c : input[inOff + i + j];
                }
                _Xn = next;
            }
        }

        protected override void CFB_8(byte[] input, int inOff, int count, byte[] output, int outOff) {
            for (int i = 0; i < count; i++) {
                // This costs one AES call per byte. The register shifts left one byte and the
                // newest ciphertext byte enters at position 15.
                byte ks = Block(_encryptBlock, _Xn, 0)[0];
                byte o = (byte)(input[inOff + i] ^ ks);
                output[outOff + i] = o;
                Buffer.BlockCopy(_Xn, 1, _Xn, 0, 15);
                _Xn[15] = _encrypting ? o : input[inOff + i];
            }
        }

        protected override void OFB(byte[] input, int inOff, int count, byte[] output, int outOff) {
            for (int i = 0; i < count; i += 16) {
                _Xn = Block(_encryptBlock, _Xn, 0);
                for (int j = 0; j < Math.Min(16, count - i); j++) { output[outOff + i + j] = (byte)(input[inOff + i + j] ^ _Xn[j]); }
            }
        }

        protected override void OFB_8(byte[] input, int inOff, int count, byte[] output, int outOff) {
            for (int i = 0; i < count; i++) {
                byte ks = Block(_encryptBlock, _Xn, 0)[0];
                output[outOff + i] = (byte)(input[inOff + i] ^ ks);
                Buffer.BlockCopy(_Xn, 1, _Xn, 0, 15);
                // The keystream byte is fed back, not the ciphertext, so both directions run
                // identically.
                _Xn[15] = ks;
            }
        }

        protected override void CS3(byte[] input, int inOff, int count, byte[] output, int outOff) {
            // CS3 runs as plain CBC.
            CBC(input, inOff, count, output, outOff);
        }

        protected override void TransformDirect(byte[] input, int inOff, int count, byte[] output, int outOff) {
            ECB(input, inOff, count, output, outOff);
        }

        /// <summary>Pads (encrypting) or unpads (decrypting) the last block with PKCS7 when asked.</summary>
        protected override byte[] TransformLastBlock(byte[] input, int inOff, int count) {
            // CFB and OFB keep the length, so PKCS7 applies only to the block modes.
            bool pkcs = _paddingMode == PaddingMode.PKCS7 && _cipherMode != CipherMode.CFB && _cipherMode != CipherMode.OFB;
            if (_encrypting && pkcs) {
                // Padding always adds 1 to 16 bytes, and a whole block when count is a multiple of
                // 16. Twenty bytes get 12 bytes of value 12.
                int pad = 16 - count % 16;
                byte[] padded = new byte[count + pad];
                Buffer.BlockCopy(input, inOff, padded, 0, count);
                for (int i = count; i < padded.Length; i++) { padded[i] = (byte)pad; }
                byte[] result = new byte[padded.Length];
                InnerTransform(padded, 0, padded.Length, result, 0);
                return result;
            }
            byte[] output = new byte[count];
            InnerTransform(input, inOff, count, output, 0);
            // Empty input returns empty without a check. Otherwise only the last byte is read as
            // the length and range-checked to 1 to 16, and the bytes before it are not compared.
            if (!_encrypting && pkcs && count > 0) {
                int pad = output[count - 1];
                if (pad < 1 || pad > 16) { throw new CryptographicException("Invalid padding."); }
                Array.Resize(ref output, count - pad);
            }
            return output;
        }

        public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) {
            return TransformLastBlock(inputBuffer, inputOffset, inputCount);
        }
    }
}

using System;
using System.Security.Cryptography;

namespace EvdeFen.JIRA {
    /// <summary>AES in counter mode: the same transform both ways, the counter starting at zero.</summary>
    class AesCTRMode : BaseTransform {
        private readonly ICryptoTransform _block;
        /// <summary>
        /// The counter starts at zero in every instance, because the base is given no IV.
        /// </summary>
        private readonly byte[] _counter = new byte[16];
        private byte[] _stream = new byte[16];
        /// <summary>
        /// Starting at 16 marks the keystream block as used up, so the first byte generates a fresh
        /// block.
        /// </summary>
        private int _used = 16;

        public AesCTRMode(byte[] rgbKey, bool encrypting) : base(null, 16, 16, AesCryptoServiceProvider.CipherModeCTR, PaddingMode.None, 128) {
            // Decrypting uses the encryptor too. CTR only encrypts the counter and XORs, which
            // works the same in both directions.
            _block = new AesManaged { Mode = CipherMode.ECB, Padding = PaddingMode.None, Key = rgbKey }.CreateEncryptor();
            _isDirect = true;
            _canTransformMultipleBlocks = true;
        }

        protected override void TransformDirect(byte[] input, int inOff, int count, byte[] output, int outOff) {
            for (int i = 0; i < count; i++) {
                // The position in the keystream carries across calls, so split data lines up with
                // a single call. Ten bytes and then ten more use bytes 10 to 15 of block 0 and
                // then block 1.
                if (_used == 16) {
                    _block.TransformBlock(_counter, 0, 16, _stream, 0);
                    // The counter advances only after its block has been encrypted.
                    IncrementNonceByOne(_counter);
                    _used = 0;
                }
                output[outOff + i] = (byte)(input[inOff + i] ^ _stream[_used++]);
            }
        }

        public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount) {
            return TransformLastBlock(inputBuffer, inputOffset, inputCount);
        }

        protected override byte[] TransformLastBlock(byte[] input, int inOff, int count) {
            // There is no padding, so the output is exactly as long as the input.
            byte[] output = new byte[count];
            TransformDirect(input, inOff, count, output, 0);
            return output;
        }

        /// <summary>
        /// Every mode routes to the counter stream, so the mode set on the base never changes the
        /// output.
        /// </summary>
        protected override void ECB(byte[] i, int a, int b, byte[] o, int c) { TransformDirect(i, a, b, o, c); }
        protected override void CBC(byte[] i, int a, int b, byte[] o, int c) { TransformDirect(i, a, b, o, c); }
        protected override void OFB(byte[] i, int a, int b, byte[] o, int c) { TransformDirect(i, a, b, o, c); }
        protected override void OFB_8(byte[] i, int a, int b, byte[] o, int c) { TransformDirect(i, a, b, o, c); }
        protected override void CFB(byte[] i, int a, int b, byte[] o, int c) { TransformDirect(i, a, b, o, c); }
        protected override void CFB_8(byte[] i, int a, int b, byte[] o, int c) { TransformDirect(i, a, b, o, c); }
        protected override void CS3(byte[] i, int a, int b, byte[] o, int c) { TransformDirect(i, a, b, o, c); }
    }
}

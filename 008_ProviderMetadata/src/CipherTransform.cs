/*
 * Expands the key once into subkey and table arrays, then transforms the block in dek through
 * CipherEngine, with the routine chosen by cipher mode.
 */
using System.Security.Cryptography;

namespace ProviderMetadata {
    internal sealed class CipherTransform : BlockCipherBase {
        internal CipherTransform(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize) : base(iv, 16, 16, mode, padding, feedbackSize) {
            // Field initializers run before the base constructor, so both arrays exist when R
            // fills them here.
            CipherEngine.R(key, this.subKeys, this.sBoxes);
            this.def = true;
            this.deg = true;
        }

        protected override void ProcessBlock() {
            // CFB and OFB call S; every other mode calls k.
            bool flag = this.H != CipherMode.CFB && this.H != CipherMode.OFB;
            if (!flag) {
                CipherEngine.S(this.dek, this.subKeys, this.sBoxes);
                return;
            }
            CipherEngine.k(this.dek, this.subKeys, this.sBoxes);
        }

        private uint[] subKeys = new uint[40];

        private uint[] sBoxes = new uint[1024];
    }
}

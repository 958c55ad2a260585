/*
 * Defines an AES SymmetricAlgorithm whose transforms come from this library's own classes. The
 * abstract base adds Get/Set accessors and a Mode setter that also accepts two values outside the
 * standard CipherMode members. The concrete class fixes 128-bit blocks, a 256-bit default key, CBC
 * and no padding, and chooses the transform class from the mode.
 */
using System.Security.Cryptography;
using EvdeFen.Sql;


namespace EvdeFen.JIRA {
    abstract class AesCryptoServiceProvider : SymmetricAlgorithm {

        /// <summary>
        /// Values the standard CipherMode enumeration does not define; they are kept in ModeValue
        /// and tested by the transform code.
        /// </summary>
        internal const CipherMode CipherModeCS3 = (CipherMode)6;
        internal const CipherMode CipherModeCTR = (CipherMode)7;

        public virtual int GetBlockSize() {
            int tmp = BlockSize;
            return tmp;
        }

        public virtual void SetBlockSize(int value) {
            BlockSize = value;
        }

        public virtual int GetFeedbackSize() {
            int tmp = FeedbackSize;
            return tmp;
        }

        public virtual void SetFeedbackSize(int value) {
            FeedbackSize = value;
        }

        public virtual int GetKeySize() {
            int tmp = KeySize;
            return tmp;
        }

        public virtual void SetKeySize(int value) {
            KeySize = value;
        }

        public override CipherMode Mode {
            get {
                CipherMode tmp = base.Mode;
                return tmp;
            }
            // ModeValue is always assigned. The base setter runs only for values outside CTS, the
            // two extra modes and the CBC-to-CFB range.
            set {
                if (!((value == CipherMode.CTS) || (value == CipherModeCS3) || (((int)value >= (int)CipherMode.CBC) && ((int)CipherMode.CFB >= (int)value)) || (value == CipherModeCTR)))
                    base.Mode = value;
                ModeValue = value;
            }
        }

        public virtual byte[] GetIV() {
            byte[] tmp = IV;
            return tmp;
        }

        public virtual void SetIV(byte[] value) {
            // The IV and key setters store a clone, so the caller can change its array afterwards
            // without effect.
            IV = (byte[])value.Clone();
        }

        public virtual byte[] GetKey() {
            byte[] tmp = Key;
            return tmp;
        }

        public virtual void SetKey(byte[] value) {
            Key = (byte[])value.Clone();
        }
    }

    class AesHiddenDataSettings : AesCryptoServiceProvider {

        public AesHiddenDataSettings() {
            // Legal key sizes are 128, 192 and 256 bits, and the only legal block size is 128
            // bits.
            LegalKeySizesValue = new KeySizes[] { new KeySizes(128, 256, 64) };
            LegalBlockSizesValue = new KeySizes[] {
        new KeySizes(128, 128, 0)
      };

            BlockSizeValue = 128;
            FeedbackSizeValue = 128;

            KeySizeValue = 256;
            ModeValue = CipherMode.CBC;
            PaddingValue = PaddingMode.None;
        }

        /// <summary>
        /// Generates 32 random bytes for the default 256-bit key; GenerateIV uses 16 bytes for the
        /// 128-bit block.
        /// </summary>
        public override void GenerateKey() {
            SetKey(SecureRandomGenerator.GetBytes(KeySizeValue / 8));
        }

        public override void GenerateIV() {
            SetIV(SecureRandomGenerator.GetBytes(BlockSizeValue / 8));
        }

        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV) {

            ICryptoTransform result;
            // CTR transforms are built from the key alone, so rgbIV is not passed on that path.
            if (ModeValue == CipherModeCTR) {
                result = new AesCTRMode(rgbKey, false);
            } else {
                result = new AesCryptoServiceCore(rgbKey, rgbIV, ModeValue, PaddingValue, FeedbackSizeValue);
            }
            return result;
        }


        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV) {
            ICryptoTransform result;
            if (ModeValue == CipherModeCTR) {
                result = new AesCTRMode(rgbKey, true);
            } else {
                result = new AesTransformCore(rgbKey, rgbIV, ModeValue, PaddingValue, FeedbackSizeValue);
            }
            return result;
        }
    }
}

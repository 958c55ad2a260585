using System.Security.Cryptography;

namespace ProviderMetadata
{
    /// <summary>
    /// A block cipher in a chaining mode: H is the mode, dek the block being worked on (the
    /// IV to start with), def and deg set once the key schedule is ready; ProcessBlock runs the
    /// cipher on dek.
    /// </summary>
    internal abstract class BlockCipherBase
    {
        protected CipherMode H;
        protected PaddingMode Padding;
        protected int BlockSize;
        protected int KeySize;
        protected int FeedbackSize;
        protected byte[] dek;
        protected bool def;
        protected bool deg;

        protected BlockCipherBase(byte[] iv, int blockSize, int keySize, CipherMode mode, PaddingMode padding, int feedbackSize)
        {
            BlockSize = blockSize;
            KeySize = keySize;
            H = mode;
            Padding = padding;
            FeedbackSize = feedbackSize;
            dek = new byte[blockSize];
            if (iv != null)
                System.Array.Copy(iv, dek, System.Math.Min(iv.Length, blockSize));
        }

        protected abstract void ProcessBlock();
    }
}

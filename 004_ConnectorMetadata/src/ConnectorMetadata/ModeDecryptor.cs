using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Security.Cryptography;

namespace ConnectorMetadata
{
    /// <summary>AES decryption in the given mode and padding.</summary>
    internal sealed class ModeDecryptor : ICryptoTransform
    {
        /// <summary>
        /// The transform built by Create; every member forwards to it.
        /// </summary>
        private readonly ICryptoTransform inner;

        public ModeDecryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize)
        {
            inner = Create(key, iv, mode, padding, feedbackSize, false);
        }

        /// <summary>
        /// Shared by both wrappers; encrypt picks the direction. The Aes object only builds the
        /// transform and is disposed on return.
        /// </summary>
        internal static ICryptoTransform Create(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = mode;
                aes.Padding = padding;
                // Feedback size is set only for CFB and OFB, so any value may be passed for other
                // modes.
                if (mode == CipherMode.CFB || mode == CipherMode.OFB) aes.FeedbackSize = feedbackSize;
                // Key and IV go straight in, so AES sizes apply: a 16, 24 or 32 byte key and a 16
                // byte IV.
                return encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv);
            }
        }

        public int InputBlockSize { get { return inner.InputBlockSize; } }

        public int OutputBlockSize { get { return inner.OutputBlockSize; } }

        public bool CanTransformMultipleBlocks { get { return inner.CanTransformMultipleBlocks; } }

        public bool CanReuseTransform { get { return inner.CanReuseTransform; } }

        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
        {
            return inner.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
        }

        public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
        {
            return inner.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
        }

        /// <summary>
        /// Disposing this disposes the inner transform.
        /// </summary>
        public void Dispose() { inner.Dispose(); }
    }
}

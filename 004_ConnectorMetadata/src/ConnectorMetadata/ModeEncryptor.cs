using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Security.Cryptography;

namespace ConnectorMetadata
{
    /// <summary>AES encryption in the given mode and padding.</summary>
    internal sealed class ModeEncryptor : ICryptoTransform
    {
        /// <summary>
        /// Built by ModeDecryptor.Create with encrypt set; every member forwards to it.
        /// </summary>
        private readonly ICryptoTransform inner;

        public ModeEncryptor(byte[] key, byte[] iv, CipherMode mode, PaddingMode padding, int feedbackSize)
        {
            // The same key, IV, mode, padding and feedback size rules apply as for decryption.
            inner = ModeDecryptor.Create(key, iv, mode, padding, feedbackSize, true);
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

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.Security.Cryptography;

namespace ConnectorMetadata
{
    /// <summary>AES in ECB mode without padding, one direction.</summary>
    internal sealed class EcbTransform : ICryptoTransform
    {
        private readonly ICryptoTransform inner;

        public EcbTransform(byte[] key, bool encrypt)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                // A null IV is accepted because ECB uses none. The key must be 16, 24 or 32 bytes,
                // or creating the transform throws. The transform stays usable after the Aes
                // object is disposed.
                inner = encrypt ? aes.CreateEncryptor(key, null) : aes.CreateDecryptor(key, null);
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
            // With no padding, inputCount must be a whole number of 16-byte blocks.
            return inner.TransformFinalBlock(inputBuffer, inputOffset, inputCount);
        }

        public void Dispose() { inner.Dispose(); }
    }
}

/*
 * Base class for block-cipher transforms: it holds the block sizes, chaining state and a two-block
 * input buffer, and routes TransformBlock to mode-specific methods that subclasses supply.
 * TransformBlock checks bounds and trims input to whole blocks for block modes. InnerTransform
 * then dispatches on the cipher mode and feedback size. CTS is handled here by buffering input and
 * passing completed blocks to the subclass's CBC method. The capability flags reported through the
 * ICryptoTransform properties start false and are left for subclasses to set.
 */
using System;
using System.Security.Cryptography;

namespace EvdeFen.JIRA {
    abstract class BaseTransform : ICryptoTransform, IDisposable {

        public abstract byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount);
        protected abstract void ECB(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        protected abstract void CBC(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        protected abstract void OFB(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        protected abstract void OFB_8(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        protected abstract void CFB(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        protected abstract void CFB_8(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        protected abstract void TransformDirect(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);
        protected abstract byte[] TransformLastBlock(byte[] inputBuffer, int inputOffset, int inputCount);
        protected abstract void CS3(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);

        protected bool _canReuseTransform = false;
        protected bool _canTransformMultipleBlocks = false;
        protected int _inputBlockSize = 0;
        protected int _outputBlockSize = 0;
        protected int _feedBackSizeBits = 0;
        protected byte[] _KSn = null;
        protected byte[] _Xn = null;
        protected CipherMode _cipherMode = CipherMode.ECB;
        protected PaddingMode _paddingMode = PaddingMode.None;
        protected bool _isDirect = false;
        /// <summary>
        /// Holds up to two blocks of pending CTS input; _inputBuffSize counts the bytes held.
        /// </summary>
        protected byte[] _inputBuffer = null;
        protected int _inputBuffSize = 0;
        protected int _inputBuffLoc = 0;
        private bool _isDisposed = false;

        protected BaseTransform(
          byte[] rgbIV,
          int inputBlockSize,
          int outputBlockSize,
          CipherMode cipherMode,
          PaddingMode paddingMode,
          int feedBackSizeBits
        ) {
            _inputBlockSize = inputBlockSize;
            _outputBlockSize = outputBlockSize;
            _feedBackSizeBits = feedBackSizeBits;

            _cipherMode = cipherMode;
            _paddingMode = paddingMode;
            // Cloned, so later changes to the caller's IV array do not reach this transform; a
            // null IV stays null.
            _Xn = rgbIV != null ? (byte[])rgbIV.Clone() : null;

            _KSn = new byte[_inputBlockSize];
            // Two blocks long because CTS may hold back up to two blocks between calls.
            _inputBuffer = new byte[_inputBlockSize * 2];
            _inputBuffSize = 0;
            _inputBuffLoc = 0;
        }

        public virtual bool CanTransform() {
            bool tmp = _canReuseTransform;
            return tmp;
        }

        public virtual bool CanTransformMultiple() {
            bool tmp = _canTransformMultipleBlocks;
            return tmp;
        }

        public virtual int GetInputBlockSize() {
            int tmp = _inputBlockSize;
            return tmp;
        }

        public virtual int GetOutputBlockSize() {
            int tmp = _outputBlockSize;
            return tmp;
        }

        /// <summary>
        /// These properties delegate to the virtual Get methods, so a subclass may override either
        /// level.
        /// </summary>
        public virtual bool CanReuseTransform {
            get {
                bool tmp = CanTransform();
                return tmp;
            }
        }

        public virtual bool CanTransformMultipleBlocks {
            get {
                bool tmp = CanTransformMultiple();
                return tmp;
            }
        }

        public virtual int InputBlockSize {
            get {
                int tmp = GetInputBlockSize();
                return tmp;
            }
        }

        public virtual int OutputBlockSize {
            get {
                int tmp = GetOutputBlockSize();
                return tmp;
            }
        }

        /// <summary>
        /// Only records disposal, and repeated calls return at once. Both the finalizer and
        /// Dispose() route here.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (_isDisposed) {
                return;
            }
            _isDisposed = true;
        }

        ~BaseTransform() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
        }

        /// <summary>
        /// Both bounds checks use inputCount, so the output buffer needs room for as many bytes as
        /// are passed in, even when fewer are written.
        /// </summary>
        public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
            int numBytes;

            if (inputOffset + inputCount > inputBuffer.Length) {
                throw (new Exception("Input offset and length combination goes beyond bounds of array."));
            }

            if (outputOffset + inputCount > outputBuffer.Length) {
                throw (new Exception("Output offset and length combination goes beyond bounds of array."));
            }

            if (_isDirect) {
                TransformDirect(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                numBytes = inputCount;
            } else {
                // Block modes take only whole blocks: with a 16-byte block, 40 input bytes are cut
                // to 32, and the last 8 are not passed on. CFB, OFB and CS3 without padding keep
                // the full count.
                if (_cipherMode != CipherMode.CFB && _cipherMode != CipherMode.OFB && !(_cipherMode == AesCryptoServiceProvider.CipherModeCS3 && _paddingMode == PaddingMode.None)) {
                    inputCount = inputCount / _inputBlockSize * _inputBlockSize;
                }

                numBytes = InnerTransform(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            }

            return numBytes;
        }

        /// <summary>
        /// Returns inputCount for every mode except CTS, whose count of bytes written can be
        /// smaller. A feedback size of 8 selects the one-byte variants of OFB and CFB.
        /// </summary>
        public int InnerTransform(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
            int numBytes = inputCount;
            if (_cipherMode == CipherMode.ECB) {
                ECB(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            } else if (_cipherMode == CipherMode.CBC) {
                CBC(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            } else if (_cipherMode == CipherMode.OFB) {
                if (_feedBackSizeBits == 8) {
                    OFB_8(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                } else {
                    OFB(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                }
            } else if (_cipherMode == CipherMode.CFB) {
                if (_feedBackSizeBits == 8) {
                    CFB_8(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                } else {
                    CFB(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
                }
            } else if (_cipherMode == CipherMode.CTS) {
                numBytes = CTS(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            } else if (_cipherMode == AesCryptoServiceProvider.CipherModeCS3) {
                CS3(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
            }

            return numBytes;
        }

        /// <summary>
        /// Keeps at most two blocks buffered and sends only the blocks in front of them to CBC.
        /// With a 16-byte block and 32 bytes held, a 16-byte call makes 48 bytes in total. The loop
        /// moves idx to 16, so the first 16 bytes go to CBC, the last 32 stay buffered and 16 is
        /// returned. When the total fits in two blocks, everything is buffered and 0 is returned.
        /// </summary>
        protected int CTS(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset) {
            int idx = 0;

            while (_inputBuffSize + inputCount - idx > _inputBlockSize * 2) {
                idx += _inputBlockSize;
            }

            if (idx > 0) {
                byte[] Temp = new byte[_inputBuffSize + inputCount];
                Array.Copy(_inputBuffer, 0, Temp, 0, _inputBuffSize);
                Array.Copy(inputBuffer, inputOffset, Temp, _inputBuffSize, inputCount);

                CBC(Temp, 0, idx, outputBuffer, outputOffset);
                _inputBuffSize = Temp.Length - idx;
                Array.Copy(Temp, idx, _inputBuffer, 0, _inputBuffSize);
            } else {
                Array.Copy(inputBuffer, inputOffset, _inputBuffer, _inputBuffSize, inputCount);
                _inputBuffSize += inputCount;
            }

            return idx;
        }

        /// <summary>
        /// Treats the array as a big-endian counter: the last byte is incremented, and a carry
        /// moves left only when a byte wraps to zero. So {0x00, 0xFF} becomes {0x01, 0x00}, and an
        /// all-0xFF array wraps to all zeros.
        /// </summary>
        protected void IncrementNonceByOne(byte[] counter) {
            int ndx = counter.Length - 1;

            while (ndx >= 0) {
                counter[ndx] = (byte)((counter[ndx] + 1) & 0xff);
                if (counter[ndx] != 0) {
                    break;
                }
                ndx--;
            }
        }
    }
}

/*
 * Wraps a CipherEngine in the same pattern as the other wrappers. The constructor builds the
 * engine and loads defaults, setters and actions turn CryptoException into ConnectionException,
 * and OnStatus and OnProgress forward to the listener when one is set. Mode and padding can be
 * given as an index or as a case-insensitive name that maps to that index. Input reaches the
 * engine's b as raw bytes, as a range, or as text encoded with EncodingHelper.M. ProcessPart and
 * ProcessAll instead return their output directly.
 */
using System;

namespace SharePointConnector
{

    class SymmetricCipher : CipherBase, ICipherEvents, IDisposable
    {
        public SymmetricCipher() : this((CipherListener)null)
        {
        }

        public SymmetricCipher(CipherListener owner) : this(owner, null)
        {
        }

        private CipherEngine im = null;
        private CipherListener owner_Renamed = null;

        public SymmetricCipher(CipherListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new CipherEngine(this, ext != null ? ext : this);
                im.U(0);
                im.w("");
                im.P(new byte[0]);
                im.I(new byte[0]);
                im.b(new byte[0]);
                im.Yl("");
                im.YI("");
                im.Yt(false);
                im.t(0);
                im.YU(false);
            }
            catch (CryptoException)
            {
            }
        }

        public void Dispose()
        {
            if (im != null)
            {
                im.Dispose();
                im = null;
            }
        }

        public void SetModeIndex(int m)
        {
            try
            {
                im.U(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Upper-casing makes "gcm" match "GCM", which is index 6, and the indexes run 0 to 9. A
        /// null or unknown name ends as ConnectionException. A ConnectionException thrown by
        /// SetModeIndex passes the CryptoException catch unchanged.
        /// </summary>
        public void SetMode(string m)
        {
            try
            {
                if (m == null)
                {
                    throw new CryptoException("The Enum string value can't be null.");
                }
                switch (m.ToUpper())
                {
                    case "CBC":
                        SetModeIndex(0);
                        break;
                    case "ECB":
                        SetModeIndex(1);
                        break;
                    case "OFB":
                        SetModeIndex(2);
                        break;
                    case "CFB":
                        SetModeIndex(3);
                        break;
                    case "CTS":
                        SetModeIndex(4);
                        break;
                    case "8OFB":
                        SetModeIndex(5);
                        break;
                    case "GCM":
                        SetModeIndex(6);
                        break;
                    case "8CFB":
                        SetModeIndex(7);
                        break;
                    case "CTR":
                        SetModeIndex(8);
                        break;
                    case "XTS":
                        SetModeIndex(9);
                        break;
                    default:
                        throw new CryptoException("The Enum string value '" + m + "' is invalid.");
                }
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetKey(byte[] m)
        {
            try
            {
                im.P(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetIv(byte[] m)
        {
            try
            {
                im.I(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void UpdateBytes(byte[] m)
        {
            try
            {
                im.b(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Passes m, off and len through ByteUtils.X, then sends that result to b just as
        /// UpdateBytes does.
        /// </summary>
        public void UpdateRange(byte[] m, int off, int len)
        {
            try
            {
                im.b(ByteUtils.X(m,off,len));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Encodes the text with EncodingHelper.M using im.J(), then sends the bytes to b like
        /// UpdateBytes.
        /// </summary>
        public void UpdateText(string m)
        {
            try
            {
                im.b(EncodingHelper.M(m, im.J()));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// The parameterless t, unlike the t(int) that SetPaddingIndex calls. Its result is
        /// returned without wrapping.
        /// </summary>
        public byte[] GetOutput()
        {
            return im.t();
        }

        public void SetPaddingIndex(int m)
        {
            try
            {
                im.t(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// "zeros" becomes "ZEROS", which is index 1, and the indexes run 0 to 4. Null and unknown
        /// names end as ConnectionException, as in SetMode.
        /// </summary>
        public void SetPaddingName(string m)
        {
            try
            {
                if (m == null)
                {
                    throw new CryptoException("The Enum string value can't be null.");
                }
                switch (m.ToUpper())
                {
                    case "PKCS7":
                        SetPaddingIndex(0);
                        break;
                    case "ZEROS":
                        SetPaddingIndex(1);
                        break;
                    case "NONE":
                        SetPaddingIndex(2);
                        break;
                    case "ANSIX923":
                        SetPaddingIndex(3);
                        break;
                    case "ISO10126":
                        SetPaddingIndex(4);
                        break;
                    default:
                        throw new CryptoException("The Enum string value '" + m + "' is invalid.");
                }
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public String ProcessText(string str)
        {
            try
            {
                // Calling w through an ICryptoEngine variable picks the interface's member.
                ICryptoEngine aliCrypt = im;
                return aliCrypt.w(str);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void Reset()
        {
            try
            {
                im.pr();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Passes m and fF to iG and returns its bytes. ProcessAll does the same with ip.
        /// </summary>
        public byte[] ProcessPart(byte[] m, bool fF)
        {
            try
            {
                return im.iG(m,fF);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void Complete()
        {
            try
            {
                im.pb();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public byte[] ProcessAll(byte[] m, bool fF)
        {
            try
            {
                return im.ip(m,fF);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Forwards to i, and OnProgress below forwards to v.
        /// </summary>
        public virtual void OnStatus(int keyLen, string format)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.i(keyLen, format);
            }
        }

        public virtual void OnProgress(long loc, int pass)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.v(loc,pass);
            }
        }
    }

}

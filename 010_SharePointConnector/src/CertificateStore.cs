/*
 * Five wrappers, each holding one engine object that its constructor builds and its Dispose
 * releases. They share one shape. The constructor gives the engine the wrapper itself, plus ext or
 * the wrapper again when ext is null, and then loads default settings. Public setters and actions
 * each call one engine member and rethrow any CryptoException as ConnectionException, while most
 * plain getters return the engine's result unwrapped. The OnX methods are callbacks that pass
 * their arguments to the listener and do nothing while it is null. ArchiveSession and
 * ArchiveWriter also share IArchiveEvents and forward to listener members with the same names.
 */
using System;

namespace SharePointConnector
{

    /// <summary>
    /// Wraps a CertificateStoreEngine held in gm. Values flow into the engine through the setters
    /// and the import, details come back through GetSubject, GetIssuer and GetCertificateName, and
    /// six callbacks pass engine events on to the listener.
    /// </summary>
    class CertificateStore : CertificateStoreBase, IDisposable
    {
        /// <summary>
        /// Builds a store with no listener, so events are dropped until SetListener supplies one.
        /// </summary>
        public CertificateStore() : this((CertificateStoreListener)null)
        {
        }

        /// <summary>
        /// Chains to the full constructor with ext null, so the engine receives this wrapper as
        /// both of its arguments.
        /// </summary>
        public CertificateStore(CertificateStoreListener owner) : this(owner, null)
        {
        }

        /// <summary>
        /// Every public call goes through this engine. It is null once Dispose has run, and it also
        /// stays null if the engine's own constructor threw.
        /// </summary>
        private CertificateStoreEngine gm = null;
        /// <summary>
        /// Receiver for the OnX callbacks. It may be null, in which case those callbacks do
        /// nothing.
        /// </summary>
        private CertificateStoreListener owner_Renamed = null;

        /// <summary>
        /// ext lets a caller choose the engine's second argument; when it is null the wrapper
        /// stands in for it. The defaults below are applied in order. A CryptoException from any
        /// step skips the remaining steps and is caught and dropped, so construction still returns
        /// an object.
        /// </summary>
        public CertificateStore(CertificateStoreListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                gm = new CertificateStoreEngine(this, ext != null ? ext : this);
                // Initial bytes for the engine's a member, produced by ByteUtils.Vh.
                // SetStoreNameBytes and SetStoreName later pass their values to the same member.
                gm.a(ByteUtils.Vh("MY"));
                gm.t("");
                // Starting value for the engine's y, which SetFlags overwrites.
                gm.y(0);
                gm.c("PFX");
                gm.z(true);
            }
            catch (CryptoException)
            {
            }
        }

        /// <summary>
        /// Disposes the engine and clears the field, so a second Dispose finds null and does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (gm != null)
            {
                gm.Dispose();
                gm = null;
            }
        }

        /// <summary>
        /// Replaces the callback receiver at any time. Passing null turns forwarding off.
        /// </summary>
        public void SetListener(CertificateStoreListener r)
        {
            owner_Renamed = r;
        }

        /// <summary>
        /// The array is cloned before CertificateData sees it, so later changes to the caller's
        /// array do not reach what the engine received. A null array is passed on as null rather
        /// than cloned.
        /// </summary>
        public void ImportCertificate(byte[] m)
        {
            try
            {
                gm.F(new CertificateData(m != null ? (byte[]) m.Clone() : null));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Reads of from whatever gm.Sp() returns. Unlike the setters there is no try/catch, so
        /// anything thrown comes out unwrapped.
        /// </summary>
        public string GetSubject()
        {
            return gm.Sp().of();
        }

        /// <summary>
        /// Also goes through gm.Sp(), but calls oC instead of of, and likewise does not wrap
        /// exceptions.
        /// </summary>
        public string GetIssuer()
        {
            return gm.Sp().oC();
        }

        /// <summary>
        /// Hands the bytes to the engine unchanged. SetStoreName is the string form of the same
        /// call.
        /// </summary>
        public void SetStoreNameBytes(byte[] m)
        {
            try
            {
                gm.a(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// The string becomes bytes through EncodingHelper.M, with the engine's J value as the
        /// second argument, and then takes the same path as SetStoreNameBytes.
        /// </summary>
        public void SetStoreName(string m)
        {
            try
            {
                gm.a(EncodingHelper.M(m, gm.J()));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetFlags(int m)
        {
            try
            {
                gm.y(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Unlike GetSubject and GetIssuer, this getter wraps a CryptoException in
        /// ConnectionException.
        /// </summary>
        public string GetCertificateName()
        {
            try
            {
                return gm.SZ();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Runs the engine's ST with whatever values have been set on it so far.
        /// </summary>
        public void Commit()
        {
            try
            {
                gm.ST();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Passes every argument unchanged to the listener's W. Because these callbacks are
        /// virtual, a subclass can override them to handle events itself instead of through a
        /// listener.
        /// </summary>
        public virtual void OnEntryCreated(byte[] certEncoded, string keyAlgorithm, string sigAlgorithm, string subject, int extensionCount, int extensionsCriticalLen)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.W(certEncoded,keyAlgorithm,sigAlgorithm,subject,extensionCount,extensionsCriticalLen);
            }
        }

        public virtual void OnEntryUpdated(byte[] payload, string contentType, string contentSubType, string charset, bool isFile)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.A(payload,contentType,contentSubType,charset,isFile);
            }
        }

        public virtual void OnEntryDeleted(int reason, string reasonCode)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.R(reason,reasonCode);
            }
        }

        public virtual void OnAlert(string certificateAuthority, int recordId, string serialNumber, int crlReason)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.d(certificateAuthority,recordId,serialNumber,crlReason);
            }
        }

        public virtual void OnWarning(int param, string key, string value)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.L(param,key,value);
            }
        }

        public virtual void OnMessage(string storeLocation)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.v(storeLocation);
            }
        }
    }

    /// <summary>
    /// The same wrapper shape around a KeyDerivationEngine held in im. Its result is read back as
    /// bytes through GetKey.
    /// </summary>
    class KeyDerivation : KeyDerivationBase, IDisposable
    {
        public KeyDerivation() : this((KeyDerivationListener)null)
        {
        }

        public KeyDerivation(KeyDerivationListener owner) : this(owner, null)
        {
        }

        private KeyDerivationEngine im = null;
        private KeyDerivationListener owner_Renamed = null;

        /// <summary>
        /// Loads the defaults r(0), k(100), e(0), l(16) and an empty array for F. SetHashIndex and
        /// SetKeyLength later overwrite r and l. k, e and F keep these values because no public
        /// method here reaches them.
        /// </summary>
        public KeyDerivation(KeyDerivationListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new KeyDerivationEngine(this, ext != null ? ext : this);
                im.r(0);
                im.k(100);
                im.e(0);
                im.l(16);
                im.F(new byte[0]);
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

        public void SetHashIndex(int m)
        {
            try
            {
                im.r(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Has no try/catch, so the engine's h() result, or its exception, comes back as is.
        /// </summary>
        public byte[] GetKey()
        {
            return im.h();
        }

        public void SetKeyLength(int m)
        {
            try
            {
                im.l(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Calls the engine's U with the values currently set, and turns a CryptoException into
        /// ConnectionException.
        /// </summary>
        public void Derive()
        {
            try
            {
                im.U();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Forwards to the listener's b when one is set.
        /// </summary>
        public virtual void OnDerivationProgress(int param, string value)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.b(param,value);
            }
        }
    }

    /// <summary>
    /// Wraps an ArchiveCore. Data moves in and out through Stream arguments that must really be
    /// NativeStream instances, and the five IArchiveEvents callbacks forward to the listener.
    /// </summary>
    class ArchiveSession : ArchiveBase, IArchiveEvents, IDisposable
    {
        public ArchiveSession() : this((ArchiveListener)null)
        {
        }

        public ArchiveSession(ArchiveListener owner) : this(owner, null)
        {
        }

        private ArchiveCore im = null;
        private ArchiveListener owner_Renamed = null;

        /// <summary>
        /// Loads the defaults of(""), h(4), U(0), F(""), s("") and O(""). SetName and SetPassword
        /// later replace the s and O values, and the others stay as set here.
        /// </summary>
        public ArchiveSession(ArchiveListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new ArchiveCore(this, ext != null ? ext : this);
                im.of("");
                im.h(4);
                im.U(0);
                im.F("");
                im.s("");
                im.O("");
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

        /// <summary>
        /// GetSize and GetComment read straight from the engine without wrapping exceptions.
        /// </summary>
        public long GetSize()
        {
            return im.V();
        }

        public void SetName(string m)
        {
            try
            {
                im.s(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public string GetComment()
        {
            return im.w();
        }

        public void SetPassword(string m)
        {
            try
            {
                im.O(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void Open()
        {
            try
            {
                im.e();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Calls the string overload of w. GetComment calls the parameterless one, so the two reach
        /// separate engine members.
        /// </summary>
        public string ReadEntry(string m)
        {
            try
            {
                return im.w(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Calls h with no argument, a different overload from the h(4) call in the constructor.
        /// </summary>
        public void Flush()
        {
            try
            {
                im.h();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void Finish()
        {
            try
            {
                im.a();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// The cast makes NativeStream a precondition. Any other Stream throws
        /// InvalidCastException, which is not a CryptoException and so leaves this method
        /// unwrapped. A null stream passes the cast as null.
        /// </summary>
        public void LoadFrom(System.IO.Stream m)
        {
            try
            {
                im.w((NativeStream) m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Follows the same NativeStream cast rule as LoadFrom.
        /// </summary>
        public void SaveTo(System.IO.Stream m)
        {
            try
            {
                im.P((NativeStream) m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Follows the same NativeStream cast rule as LoadFrom, but passes the stream to the
        /// engine's I.
        /// </summary>
        public void AppendFrom(System.IO.Stream m)
        {
            try
            {
                im.I((NativeStream) m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// This callback and the four after it forward to AY, jS, f, Am and xW, the same listener
        /// member names that ArchiveWriter uses.
        /// </summary>
        public virtual void OnEntriesSelected(int wasFileOnly, bool[] operationSuccess)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.AY(wasFileOnly,operationSuccess);
            }
        }

        public virtual void OnEntryProcessed(int bytesTransferred)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.jS(bytesTransferred);
            }
        }

        public virtual void OnHeaderRead(string fileName, int isDirectory, int isDisconnecting, string serverException, bool[] deleteSuccess)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.f(fileName,isDirectory,isDisconnecting,serverException,deleteSuccess);
            }
        }

        public virtual void OnNamesListed(string[] filesProcessed, bool[] downloadSuccess)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.Am(filesProcessed,downloadSuccess);
            }
        }

        public virtual void OnDataWritten(byte[] replyBytes, string serverReply, long flags, int isDisconnecting)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.xW(replyBytes,serverReply,flags,isDisconnecting);
            }
        }
    }

    /// <summary>
    /// Wraps a DigestEngine. The algorithm is chosen by index or by name, input is passed in
    /// through Update or UpdateRange, Finish calls the engine's D, and GetHash reads its s().
    /// </summary>
    class DigestComputer : DigestBase, IDisposable
    {
        public DigestComputer() : this((DigestListener)null)
        {
        }

        public DigestComputer(DigestListener owner) : this(owner, null)
        {
        }

        private DigestEngine im = null;
        private DigestListener owner_Renamed = null;

        /// <summary>
        /// The default s(2) is the index that SetAlgorithm gives to "SHA256". e(true) is the
        /// starting value that SetFlag changes, and n and U each receive an empty array.
        /// </summary>
        public DigestComputer(DigestListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new DigestEngine(this, ext != null ? ext : this);
                im.s(2);
                im.e(true);
                im.y("");
                im.n(new byte[0]);
                im.U(new byte[0]);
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

        /// <summary>
        /// Takes the raw index with no range check here. SetAlgorithm is the named form and rejects
        /// unknown names.
        /// </summary>
        public void SetAlgorithmIndex(int m)
        {
            try
            {
                im.s(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// The name is upper-cased before matching, so "hmacsha256" becomes "HMACSHA256" and
        /// selects index 13. A null or unknown name raises CryptoException, which the catch below
        /// turns into ConnectionException. The message for an unknown name quotes the string as
        /// passed, before upper-casing.
        /// </summary>
        public void SetAlgorithm(string m)
        {
            try
            {
                if (m == null)
                {
                    throw new CryptoException("The Enum string value can't be null.");
                }
                // The indexes run 0 to 22 in table order with no gaps. If SetAlgorithmIndex fails,
                // it throws ConnectionException itself, and that passes the CryptoException catch
                // below untouched rather than being wrapped a second time.
                switch (m.ToUpper())
                {
                    case "SHA1":
                        SetAlgorithmIndex(0);
                        break;
                    case "SHA224":
                        SetAlgorithmIndex(1);
                        break;
                    case "SHA256":
                        SetAlgorithmIndex(2);
                        break;
                    case "SHA384":
                        SetAlgorithmIndex(3);
                        break;
                    case "SHA512":
                        SetAlgorithmIndex(4);
                        break;
                    case "MD2":
                        SetAlgorithmIndex(5);
                        break;
                    case "MD4":
                        SetAlgorithmIndex(6);
                        break;
                    case "MD5":
                        SetAlgorithmIndex(7);
                        break;
                    case "RIPEMD160":
                        SetAlgorithmIndex(8);
                        break;
                    case "MD5SHA1":
                        SetAlgorithmIndex(9);
                        break;
                    case "HMACMD5":
                        SetAlgorithmIndex(10);
                        break;
                    case "HMACSHA1":
                        SetAlgorithmIndex(11);
                        break;
                    case "HMACSHA224":
                        SetAlgorithmIndex(12);
                        break;
                    case "HMACSHA256":
                        SetAlgorithmIndex(13);
                        break;
                    case "HMACSHA384":
                        SetAlgorithmIndex(14);
                        break;
                    case "HMACSHA512":
                        SetAlgorithmIndex(15);
                        break;
                    case "HMACRIPEMD160":
                        SetAlgorithmIndex(16);
                        break;
                    case "SHA3_224":
                        SetAlgorithmIndex(17);
                        break;
                    case "SHA3_256":
                        SetAlgorithmIndex(18);
                        break;
                    case "SHA3_384":
                        SetAlgorithmIndex(19);
                        break;
                    case "SHA3_512":
                        SetAlgorithmIndex(20);
                        break;
                    case "SHA512_224":
                        SetAlgorithmIndex(21);
                        break;
                    case "SHA512_256":
                        SetAlgorithmIndex(22);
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

        public void SetFlag(bool m)
        {
            try
            {
                im.e(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Returns the engine's s() result without wrapping.
        /// </summary>
        public byte[] GetHash()
        {
            return im.s();
        }

        /// <summary>
        /// SetKey calls the engine method n, while Update and UpdateRange call U.
        /// </summary>
        public void SetKey(byte[] m)
        {
            try
            {
                im.n(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Passes m, off and len through ByteUtils.X and casts that result to byte[] before it
        /// reaches the engine.
        /// </summary>
        public void UpdateRange(byte[] m, int off, int len)
        {
            try
            {
                im.U((byte[])ByteUtils.X(m,off,len));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void Update(byte[] m)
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
        /// Calls the engine's D and wraps any CryptoException.
        /// </summary>
        public void Finish()
        {
            try
            {
                im.D();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Calls the string overload of w and returns its result.
        /// </summary>
        public string ComputeText(string str)
        {
            try
            {
                return im.w(str);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Forwards to the listener's d, and OnDigestProgress below forwards to j, each only when a
        /// listener is set.
        /// </summary>
        public virtual void OnDigestEvent(int param, string value)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.d(param,value);
            }
        }

        public virtual void OnDigestProgress(long loc, int pass)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.j(loc,pass);
            }
        }
    }

    /// <summary>
    /// Wraps an ArchiveBuilder. Entries live in the collection that im.M() returns: AddEntry puts
    /// streams in, and the accessors read or rename entries by their position in it.
    /// </summary>
    class ArchiveWriter : ArchiveWriterBase, IArchiveEvents, IDisposable
    {
        public ArchiveWriter() : this((ArchiveWriterListener)null)
        {
        }

        public ArchiveWriter(ArchiveWriterListener owner) : this(owner, null)
        {
        }

        /// <summary>
        /// The builder behind every call; it is null after Dispose.
        /// </summary>
        private ArchiveBuilder im = null;
        private ArchiveWriterListener owner_Renamed = null;

        /// <summary>
        /// Setup calls some members through IFileSettings and IWriterSettings and others on the
        /// class itself. A call through an interface reaches that interface's member even if the
        /// class declares another with the same name. SetName later replaces the im.a("") default,
        /// and SetCompressed replaces im.w(true).
        /// </summary>
        public ArchiveWriter(ArchiveWriterListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new ArchiveBuilder(this, ext != null ? ext : this);
                im.of("");
                ((IFileSettings)im).h(4);
                ((IWriterSettings)im).a("");
                im.y("");
                im.a("");
                ((IWriterSettings)im).X(true);
                im.w(true);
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

        /// <summary>
        /// The stream is cast to NativeStream and wrapped in a new ArchiveEntry. This method has no
        /// try/catch, so a failure here is not turned into ConnectionException.
        /// </summary>
        public void AddEntry(string m, System.IO.Stream file)
        {
            im.M().Add(new ArchiveEntry(m, (NativeStream) file));
        }

        /// <summary>
        /// This count bounds idx in the entry accessors: valid positions run from 0 to this count
        /// minus 1.
        /// </summary>
        public int GetEntryCount()
        {
            return im.M().Count;
        }

        /// <summary>
        /// Each accessor fetches im.M() again, indexes it and casts the element to ArchiveEntry.
        /// These reads are not wrapped.
        /// </summary>
        public long GetEntrySize(int idx)
        {
            return ((ArchiveEntry) im.M()[idx]).q();
        }

        public String GetEntryName(int idx)
        {
            return ((ArchiveEntry) im.M()[idx]).n();
        }

        public long GetEntryOffset(int idx)
        {
            return ((ArchiveEntry) im.M()[idx]).D();
        }

        public String GetEntryComment(int idx)
        {
            return ((ArchiveEntry) im.M()[idx]).M();
        }

        /// <summary>
        /// The only per-entry method that turns a CryptoException into ConnectionException.
        /// </summary>
        public void SetEntryName(int idx, string m)
        {
            try
            {
                ((ArchiveEntry) im.M()[idx]).I(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public long GetEntryCompressedSize(int idx)
        {
            return ((ArchiveEntry) im.M()[idx]).l();
        }

        public string GetPassword()
        {
            return im.s();
        }

        public void SetName(string m)
        {
            try
            {
                im.a(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetCompressed(bool m)
        {
            try
            {
                im.w(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Calls the builder's Km and wraps any CryptoException.
        /// </summary>
        public void Commit()
        {
            try
            {
                im.Km();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public string ReadString(string m)
        {
            try
            {
                return im.w(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Goes through IWriterSettings, like part of the constructor's setup, rather than through
        /// the class's own U.
        /// </summary>
        public void SetArchivePassword(string m)
        {
            try
            {
                ((IWriterSettings)im).U(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetPrefix(string m)
        {
            try
            {
                im.ia(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void Clear()
        {
            try
            {
                im.KY();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Follows the same NativeStream cast rule as AddEntry, but a CryptoException from b is
        /// wrapped.
        /// </summary>
        public void ReadFrom(System.IO.Stream m)
        {
            try
            {
                im.b((NativeStream) m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void WriteTo(System.IO.Stream m)
        {
            try
            {
                im.hf((NativeStream) m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// These forwarders mirror ArchiveSession's and use the same listener member names.
        /// </summary>
        public virtual void OnEntrySelected(int wasFileOnly, bool[] operationSuccess)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.AY(wasFileOnly, operationSuccess);
            }
        }

        public virtual void OnEntryIndexed(int bytesTransferred)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.jS(bytesTransferred);
            }
        }

        public virtual void OnEntryAdded(string fileName, int isDirectory, int isDisconnecting, string serverException, bool[] deleteSuccess)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.f(fileName, isDirectory, isDisconnecting, serverException, deleteSuccess);
            }
        }

        public virtual void OnNamesRead(string[] filesProcessed, bool[] downloadSuccess)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.Am(filesProcessed, downloadSuccess);
            }
        }

        public virtual void OnDataWritten(byte[] replyBytes, string serverReply, long flags, int isDisconnecting)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.xW(replyBytes, serverReply, flags, isDisconnecting);
            }
        }
    }

}

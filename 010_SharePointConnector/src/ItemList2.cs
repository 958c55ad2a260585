/*
 * Four more wrappers built the same way. Each constructor creates its engine with the wrapper as
 * the first argument and ext, or the wrapper, as the second, applies defaults and drops a
 * CryptoException. Setters and actions rethrow CryptoException as ConnectionException, most plain
 * getters do not, and OnX callbacks forward to the listener when it is not null. ItemList2 and
 * KeyStore turn strings into bytes with EncodingHelper.M before passing them on. KeyStore also
 * maps key type names to indexes through KeyTypeIndex, which is internal static and so callable
 * without an instance.
 */
using System;

namespace SharePointConnector
{

    /// <summary>
    /// Wraps an ItemListEngine that holds items as bytes. AddItem encodes each string and GetItem
    /// decodes it, and both pass the engine's J value to EncodingHelper, so an item is read back
    /// with the same second argument it was stored with.
    /// </summary>
    class ItemList2 : ItemListBase, IDisposable
    {
        public ItemList2() : this((ItemListListener)null)
        {
        }

        public ItemList2(ItemListListener owner) : this(owner, null)
        {
        }

        private ItemListEngine im = null;
        private ItemListListener owner_Renamed = null;

        /// <summary>
        /// All four defaults are empty strings, and SetPattern later replaces the z value.
        /// </summary>
        public ItemList2(ItemListListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new ItemListEngine(this, ext != null ? ext : this);
                im.w("");
                im.V("");
                im.y("");
                im.z("");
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

        public void AddItem(string m)
        {
            try
            {
                im.s(EncodingHelper.M(m, ((ICryptoEngine)im).J()));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetPattern(string m)
        {
            try
            {
                im.z(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// GetCount and GetItem read the same im.kk() collection, so idx runs from 0 to GetCount()
        /// minus 1.
        /// </summary>
        public int GetCount()
        {
            return im.kk().Count;
        }

        /// <summary>
        /// The element is cast to ItemListElement and its Cl bytes are decoded. Unlike GetCount,
        /// this getter wraps a CryptoException.
        /// </summary>
        public String GetItem(int idx)
        {
            try
            {
                return EncodingHelper.D(((ItemListElement) im.kk()[idx]).Cl(), ((ICryptoEngine)im).J());
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Calls the parameterless y, not the y("") used in the constructor.
        /// </summary>
        public void Clear()
        {
            try
            {
                im.y();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Forwards to k. The two callbacks after it forward to C and G.
        /// </summary>
        public virtual void OnItemAdded(int eventType, string eventDescription)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.k(eventType,eventDescription);
            }
        }

        public virtual void OnItemData(int eventType, string eventDescription, byte[] eventData)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.C(eventType,eventDescription,eventData);
            }
        }

        public virtual void OnItemRemoved(int messageCount)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.G(messageCount);
            }
        }
    }


    /// <summary>
    /// Wraps a FileWriterEngine. Bytes go in with WriteBytes and come back with ReadBytes, and
    /// Close calls the engine's b.
    /// </summary>
    class FileWriter : FileWriterBase, IDisposable
    {
        public FileWriter() : this((FileWriterListener)null)
        {
        }

        public FileWriter(FileWriterListener owner) : this(owner, null)
        {
        }

        private FileWriterEngine im = null;
        private FileWriterListener owner_Renamed = null;

        /// <summary>
        /// Loads the defaults: empty strings for M, t and a, then J(0), kS("0755"), e(false) and
        /// y(1). SetName, SetBufferSize and SetOverwrite later replace t, J and e, and the rest
        /// stay at these values.
        /// </summary>
        public FileWriter(FileWriterListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new FileWriterEngine(this, ext != null ? ext : this);
                im.M("");
                im.t("");
                im.a("");
                im.J(0);
                im.kS("0755");
                im.e(false);
                im.y(1);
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

        public void WriteBytes(byte[] m)
        {
            try
            {
                im.h(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Has no try/catch and returns the engine's w() result as is.
        /// </summary>
        public byte[] ReadBytes()
        {
            return im.w();
        }

        public void SetName(string m)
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

        public void SetBufferSize(int m)
        {
            try
            {
                im.J(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetOverwrite(bool m)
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
        /// Calls the string overload of w, which is separate from the parameterless call in
        /// ReadBytes.
        /// </summary>
        public String ReadText(string str)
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

        public void Close()
        {
            try
            {
                im.b();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Forwards to A, and OnFileProgress below forwards to J.
        /// </summary>
        public virtual void OnFileEvent(int recordsRequired, string encryptionType)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.A(recordsRequired,encryptionType);
            }
        }

        public virtual void OnFileProgress(int deletedRecordCount)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.J(deletedRecordCount);
            }
        }
    }

    /// <summary>
    /// Wraps a KeyStoreEngine. Entries are added as CertificateData through tY. Name, alias, key
    /// type and key data are set on the object that im.g() returns, fetched again on each call.
    /// Flags and byte values are set on the engine itself, and Save calls its s().
    /// </summary>
    class KeyStore : KeyStoreBase, IDisposable
    {
        public KeyStore() : this((KeyStoreListener)null)
        {
        }

        public KeyStore(KeyStoreListener owner) : this(owner, null)
        {
        }
        private KeyStoreEngine im = null;

        private KeyStoreListener owner_Renamed = null;

        /// <summary>
        /// Loads ten defaults: n(2), empty arrays for D, t and s, empty strings for k and w, and
        /// false for z, tx, b and e. SetFlags and SetKeyBytes later pass new values to n and s.
        /// </summary>
        public KeyStore(KeyStoreListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new KeyStoreEngine(this, ext != null ? ext : this);
                im.n(2);
                im.D(new byte[0]);
                im.t(new byte[0]);
                im.k("");
                im.s(new byte[0]);
                im.w("");
                im.z(false);
                im.tx(false);
                im.b(false);
                im.e(false);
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
        /// Adds a CertificateData built with its parameterless constructor. AddEntry passes its
        /// four arguments to the fuller constructor.
        /// </summary>
        public void AddEmptyEntry()
        {
            try
            {
                im.tY(new CertificateData());
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void AddEntry(int start, string partionType, string clearKeyGUID, string value)
        {
            try
            {
                im.tY(new CertificateData(start,partionType,clearKeyGUID,value));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// The name becomes bytes through ByteUtils.Vh, the same conversion CertificateStore's
        /// constructor uses, rather than EncodingHelper.M.
        /// </summary>
        public void SetStoreName(string m)
        {
            try
            {
                im.g().a(ByteUtils.Vh(m));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetAlias(string m)
        {
            try
            {
                im.g().k(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        public void SetKeyTypeIndex(int m)
        {
            try
            {
                im.g().y(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Has no try/catch of its own. A null or unknown name makes KeyTypeIndex throw
        /// ConnectionException before SetKeyTypeIndex runs, so the current key type is left as it
        /// was. For example, "pfxblob" is upper-cased to "PFXBLOB" and gives index 3.
        /// </summary>
        public void SetKeyType(string m)
        {
            SetKeyTypeIndex(KeyTypeIndex(m));
        }

        /// <summary>
        /// The index of a key store type's name (as SSLClientCertType and OAuthJWTCertType give it).
        /// Matching ignores case. The indexes run from 0 to 22 and then jump to 99 for "AUTO", so
        /// that value is not a continuation of the list.
        /// </summary>
        internal static int KeyTypeIndex(string m)
        {
            try
            {
                // The index is returned only after the switch assigns it. Every path that does not
                // assign one throws, which is why index needs no initial value.
                int index;
                if (m == null)
                {
                    throw new CryptoException("The Enum string value can't be null.");
                }
                switch (m.ToUpper())
                {
                    case "USER":
                        index = 0;
                        break;
                    case "MACHINE":
                        index = 1;
                        break;
                    case "PFXFILE":
                        index = 2;
                        break;
                    case "PFXBLOB":
                        index = 3;
                        break;
                    case "JKSFILE":
                        index = 4;
                        break;
                    case "JKSBLOB":
                        index = 5;
                        break;
                    case "PEMKEY_FILE":
                        index = 6;
                        break;
                    case "PEMKEY_BLOB":
                        index = 7;
                        break;
                    case "PUBLIC_KEY_FILE":
                        index = 8;
                        break;
                    case "PUBLIC_KEY_BLOB":
                        index = 9;
                        break;
                    case "SSHPUBLIC_KEY_BLOB":
                        index = 10;
                        break;
                    case "P7BFILE":
                        index = 11;
                        break;
                    case "P7BBLOB":
                        index = 12;
                        break;
                    case "SSHPUBLIC_KEY_FILE":
                        index = 13;
                        break;
                    case "PPKFILE":
                        index = 14;
                        break;
                    case "PPKBLOB":
                        index = 15;
                        break;
                    case "XMLFILE":
                        index = 16;
                        break;
                    case "XMLBLOB":
                        index = 17;
                        break;
                    case "JWKFILE":
                        index = 18;
                        break;
                    case "JWKBLOB":
                        index = 19;
                        break;
                    case "SECURITY_KEY":
                        index = 20;
                        break;
                    case "BCFKSFILE":
                        index = 21;
                        break;
                    case "BCFKSBLOB":
                        index = 22;
                        break;
                    case "AUTO":
                        index = 99;
                        break;
                    default:
                        throw new CryptoException("The Enum string value '" + m + "' is invalid.");
                }
                return index;
            }
            catch (CryptoException e)
            {
                // Callers receive ConnectionException, never the CryptoException thrown inside
                // this method.
                throw new ConnectionException(e);
            }
        }

        public void SetKeyData(string m)
        {
            try
            {
                im.g().V(m);
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Reads oC from im.g() without wrapping.
        /// </summary>
        public string GetAlias()
        {
            return im.g().oC();
        }

        public void SetFlags(int m)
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
        /// Calls J on the class itself, without the ICryptoEngine cast that SetPassword uses.
        /// </summary>
        public byte[] GetKeyBytes()
        {
            return im.J();
        }

        public void SetKeyBytes(byte[] m)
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
        /// The string is encoded by EncodingHelper.M with the engine's J value, which is reached
        /// through ICryptoEngine.
        /// </summary>
        public void SetPassword(string m)
        {
            try
            {
                im.s(EncodingHelper.M(m, ((ICryptoEngine)im).J()));
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Calls the parameterless s, a different overload from the byte[] one used elsewhere in
        /// this class.
        /// </summary>
        public void Save()
        {
            try
            {
                im.s();
            }
            catch (CryptoException e)
            {
                throw new ConnectionException(e);
            }
        }

        /// <summary>
        /// Forwards to K, and OnKeyProgress below forwards to m.
        /// </summary>
        public virtual void OnKeyEvent(int certCount, string certId)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.K(certCount,certId);
            }
        }

        public virtual void OnKeyProgress(long pos2, int certN)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.m(pos2,certN);
            }
        }
    }

    /// <summary>
    /// Wraps a KeyPairEngine for which no setters are exposed here. The thirteen values set in the
    /// constructor stay as given, and results come out through GetKeyPair, ExportKey and the three
    /// callbacks.
    /// </summary>
    class KeyPairGenerator : KeyPairBase, IDisposable
    {
        public KeyPairGenerator() : this((KeyPairListener)null)
        {
        }

        public KeyPairGenerator(KeyPairListener owner) : this(owner, null)
        {
        }

        private KeyPairEngine im = null;
        private KeyPairListener owner_Renamed = null;

        /// <summary>
        /// Among the defaults, D receives "3DES" and a receives "SHA256". The others are booleans,
        /// empty strings and one empty array.
        /// </summary>
        public KeyPairGenerator(KeyPairListener owner, object ext)
        {
            owner_Renamed = owner;
            try
            {
                im = new KeyPairEngine(this, ext != null ? ext : this);
                im.b(true);
                im.D("3DES");
                im.h(true);
                im.F(false);
                im.s(false);
                im.P("");
                im.qb(new byte[0]);
                im.X("");
                im.qq("");
                im.n(true);
                im.a("SHA256");
                im.U(false);
                im.g(false);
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
        /// Reads oj from im.q() without wrapping.
        /// </summary>
        public string GetKeyPair()
        {
            return im.q().oj();
        }

        public String ExportKey(string str)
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
        /// Forwards to J. The two callbacks after it forward to S and v.
        /// </summary>
        public virtual void OnGenerationProgress(int progress, string strStatus)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.J(progress,strStatus);
            }
        }

        public virtual void OnKeyCreated(string action, string pubKeyFingerprint, string s, string s1)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.S(action,pubKeyFingerprint,s,s1);
            }
        }

        public virtual void OnKeyBytesReady(string action, string pubKeyFingerprint, string symmetricKeyAlgorithm, byte[] symmetricKey)
        {
            if (owner_Renamed != null)
            {
                owner_Renamed.v(action,pubKeyFingerprint,symmetricKeyAlgorithm,symmetricKey);
            }
        }
    }
}

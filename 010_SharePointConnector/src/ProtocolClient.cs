using System;
using System.IO;

namespace SharePointConnector
{
    /// <summary>
    /// Thin wrapper over ProtocolEngine: every setter forwards one value and rethrows the engine's
    /// CryptoException as ConnectionException, so callers only ever see ConnectionException from
    /// setters and actions.
    /// </summary>
    internal class ProtocolClient : ProtocolBase, IConnectionOptions, IDisposable
    {
        /// <summary>
        /// Null until the constructor succeeds and again after Dispose; members that use it without
        /// a check throw NullReferenceException in either state.
        /// </summary>
        private ProtocolEngine engine = null;
        /// <summary>
        /// May stay null; every On* handler checks it and then drops the event.
        /// </summary>
        private EventSink eventSink = null;

        public ProtocolClient() : this((EventSink)null)
        {
        }

        public ProtocolClient(EventSink sink) : this(sink, null)
        {
        }

        /// <summary>
        /// When owner is null the client passes itself, so the engine always receives a non-null
        /// owner.
        /// </summary>
        public ProtocolClient(EventSink sink, object owner)
        {
            eventSink = sink;
            // Defaults are pushed one by one; if any call throws, the ones after it are skipped
            // and the engine keeps whatever it had already accepted.
            try
            {
                engine = new ProtocolEngine(this, owner == null ? this : owner);
                engine.Vf("");
                engine.Vk(true);
                engine.Vu("");
                engine.Va(0);
                engine.db(0);
                engine.EL("");
                engine.Vh("");
                engine.V("");
                // Sets the initial timeout to 60, the same engine call SetTimeout uses.
                engine.GZ(60);
                // Sets the initial maximum body size to zero through the call SetMaxBodySize uses.
                engine.dr(0L);
                engine.Vl("");
                engine.Vj("");
            }
            catch (CryptoException)
            {
            }
        }

        /// <summary>
        /// Safe to call more than once: the second call finds engine null and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (engine != null)
            {
                engine.Dispose();
                engine = null;
            }
        }

        /// <summary>
        /// Replacing the sink affects only events raised after this call; passing null silences all
        /// handlers.
        /// </summary>
        public void SetCallback(EventSink sink)
        {
            eventSink = sink;
        }

        public void SetUserName(string value)
        {
            try
            {
                engine.Vf(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetPassword(string value)
        {
            try
            {
                engine.Vu(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        /// <summary>
        /// Getters call the engine without try/catch, so an engine exception reaches the caller
        /// unwrapped.
        /// </summary>
        public int GetPort()
        {
            return engine.Pi();
        }

        public void SetPort(int value)
        {
            try
            {
                engine.Va(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public bool GetUseSsl()
        {
            return engine.tE();
        }

        public void SetUseSsl(bool value)
        {
            try
            {
                engine.Em(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetHost()
        {
            return engine.ic();
        }

        public void SetHost(string value)
        {
            try
            {
                engine.Vt(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        /// <summary>
        /// Clears the same collection AddHeader appends to, so headers accumulate across requests
        /// until cleared.
        /// </summary>
        public void ClearHeaders()
        {
            engine.Pt().Clear();
        }

        public void AddHeader(string name, string value)
        {
            // Headers are appended, not replaced; adding the same name twice keeps both entries.
            engine.Pt().Add(new HeaderEntry(name, value));
        }

        /// <summary>
        /// Runs the request with a fresh NativeAuthRequest each time, so no request object carries
        /// state between calls.
        /// </summary>
        public void Execute()
        {
            try
            {
                engine.wB(new NativeAuthRequest());
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetRetryCount(int value)
        {
            try
            {
                engine.tV().g(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetUserAgent(string value)
        {
            try
            {
                engine.tV().s(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetContentType(string value)
        {
            try
            {
                engine.tV().U(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetChunkSize(int value)
        {
            try
            {
                engine.tV().P(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetAccept(string value)
        {
            try
            {
                engine.tV().e(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public int GetBufferSize()
        {
            return engine.PD();
        }

        public void SetRedirectLimit(int value)
        {
            try
            {
                engine.db(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetContentType()
        {
            return engine.PA();
        }

        public void SetProxy(string value)
        {
            try
            {
                engine.dy(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetReferer(string value)
        {
            try
            {
                engine.dO(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public bool IsAuthenticated()
        {
            return engine.iF();
        }

        public void SetDomain(string value)
        {
            try
            {
                engine.Vm(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetCharset(string value)
        {
            try
            {
                engine.EL(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetCertificate(string value)
        {
            try
            {
                engine.Ei(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetKeyFile(string value)
        {
            try
            {
                engine.Vz(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public int GetHeaderCount()
        {
            return engine.PO().Count;
        }

        /// <summary>
        /// Reads from the PO collection, not the Pt collection that AddHeader writes, so indexes
        /// follow GetHeaderCount; an index outside 0..Count-1 is not checked here.
        /// </summary>
        public string GetHeaderName(int index)
        {
            return ((HeaderItem)engine.PO()[index]).D();
        }

        public string GetHeaderValue(int index)
        {
            return ((HeaderItem)engine.PO()[index]).O();
        }

        public string GetResponseText()
        {
            return engine.PF();
        }

        public void SetSoapAction(string value)
        {
            try
            {
                engine.Vh(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public byte[] GetBody()
        {
            return engine.iD();
        }

        public void SetBody(byte[] value)
        {
            try
            {
                engine.Vr(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void AddFile(string name, int type)
        {
            try
            {
                engine.VG(new NativeProxySettings(name, type));
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetAuthScheme(int value)
        {
            try
            {
                engine.iy().q(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        /// <summary>
        /// The name is matched case-insensitively through ToUpper, so "ntlm" selects the same
        /// scheme as "NTLM".
        /// </summary>
        public void SetAuthSchemeByName(string value)
        {
            try
            {
                if (value == null)
                {
                    // Null and unknown names are raised as CryptoException so the catch below
                    // turns them into ConnectionException like every engine error.
                    throw new CryptoException("The Enum string value can't be null.");
                }
                switch (value.ToUpper())
                {
                    case "BASIC":
                        // The numbers sent to SetAuthScheme follow the order of these cases, 0 for
                        // BASIC through 5 for NEGOTIATE; reordering the cases does not change the
                        // values.
                        SetAuthScheme(0);
                        break;
                    case "DIGEST":
                        SetAuthScheme(1);
                        break;
                    case "PROPRIETARY":
                        SetAuthScheme(2);
                        break;
                    case "NONE":
                        // "NONE" maps to 3, not 0, so a zero scheme value means BASIC.
                        SetAuthScheme(3);
                        break;
                    case "NTLM":
                        SetAuthScheme(4);
                        break;
                    case "NEGOTIATE":
                        SetAuthScheme(5);
                        break;
                    default:
                        throw new CryptoException("The Enum string value '" + value + "' is invalid.");
                }
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetPreAuthenticate(bool value)
        {
            try
            {
                engine.iy().c(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetAuthRealm(string value)
        {
            try
            {
                engine.iy().F(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetAuthLevel(int value)
        {
            try
            {
                engine.iy().k(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetAuthServiceName(string value)
        {
            try
            {
                engine.iy().V(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetDigestNonce(string value)
        {
            try
            {
                engine.VC(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        /// <summary>
        /// Takes the same engine call as AddParameter but builds the entry from a single string.
        /// </summary>
        public void AddPart(string value)
        {
            try
            {
                engine.hT(new CertificateData(value));
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void AddParameter(int type, string name, string value, string contentType)
        {
            try
            {
                engine.hT(new CertificateData(type, name, value, contentType));
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        /// <summary>
        /// Takes the same arguments as AddParameter but goes through the engine's EQ call instead
        /// of hT.
        /// </summary>
        public void InsertParameter(int type, string name, string value, string contentType)
        {
            try
            {
                engine.EQ(new CertificateData(type, name, value, contentType));
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetSessionId()
        {
            return engine.Ps();
        }

        public void SetTimeout(int value)
        {
            try
            {
                engine.GZ(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public int GetStatusCode()
        {
            return engine.c();
        }

        public byte[] GetResponseBody()
        {
            return engine.Pq();
        }

        public void SetMaxBodySize(long value)
        {
            try
            {
                engine.dr(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetStatusText()
        {
            return engine.Pj();
        }

        public string GetLocation()
        {
            return engine.iP();
        }

        public void SetServerName(string value)
        {
            try
            {
                engine.Vl(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetSchema()
        {
            return engine.@is();
        }

        public void SetAddress(string value)
        {
            try
            {
                engine.VO(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetFilter(string value)
        {
            try
            {
                engine.Vx(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetRequestId()
        {
            return engine.ir();
        }

        public void SetServerPath(string value)
        {
            try
            {
                engine.Vj(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        /// <summary>
        /// Cast to ICryptoEngine so the interface's w is called rather than a same-named member on
        /// the engine class.
        /// </summary>
        public string Translate(string value)
        {
            try
            {
                return ((ICryptoEngine)engine).w(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetProfile(string value)
        {
            try
            {
                engine.EK(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetLabel(string value)
        {
            try
            {
                engine.Eo(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetTag(string value)
        {
            try
            {
                engine.r(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void Flush()
        {
            try
            {
                engine.Gj();
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetSource(string value)
        {
            try
            {
                engine.t(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetTarget(string value)
        {
            try
            {
                engine.k(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void Commit()
        {
            try
            {
                engine.y();
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        /// <summary>
        /// The stream is cast to NativeStream, so any other Stream type throws
        /// InvalidCastException, which the catch does not wrap.
        /// </summary>
        public void WriteStream(Stream stream)
        {
            try
            {
                engine.h((NativeStream)stream);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void ReadStream(Stream stream)
        {
            try
            {
                engine.s((NativeStream)stream);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        /// <summary>
        /// Event handlers are virtual so subclasses can intercept; the base versions only forward
        /// to eventSink when one is set.
        /// </summary>
        public virtual void OnStatus(int code, string text)
        {
            if (eventSink != null)
            {
                eventSink.f(code, text);
            }
        }

        public virtual void OnNamedEvent(string name, int code, string text)
        {
            if (eventSink != null)
            {
                eventSink.i(name, code, text);
            }
        }

        public virtual void OnError(int code, string text)
        {
            if (eventSink != null)
            {
                eventSink.m(code, text);
            }
        }

        public virtual void OnCode(int code)
        {
            if (eventSink != null)
            {
                eventSink.f(code);
            }
        }

        public virtual void OnInfo(int code, string text)
        {
            if (eventSink != null)
            {
                eventSink.Y(code, text);
            }
        }

        public virtual void OnWarning(string name, string value)
        {
            if (eventSink != null)
            {
                eventSink.p(name, value);
            }
        }

        public virtual void OnDetail(int code, string name, string value)
        {
            if (eventSink != null)
            {
                eventSink.N(code, name, value);
            }
        }

        public virtual void OnFlags(string name, bool[] flags)
        {
            if (eventSink != null)
            {
                eventSink.G(name, flags);
            }
        }

        public virtual void OnRecordChanged(string first, string second, string third, string fourth, string fifth, bool flag)
        {
            if (eventSink != null)
            {
                eventSink.d(first, second, third, fourth, fifth, flag);
            }
        }

        public virtual void OnBinaryData(byte[] data, string first, string second, string third, bool[] flags)
        {
            if (eventSink != null)
            {
                eventSink.x(data, first, second, third, flags);
            }
        }

        public virtual void OnText(string text)
        {
            if (eventSink != null)
            {
                eventSink.m(text);
            }
        }

        public virtual void OnCount(int count)
        {
            if (eventSink != null)
            {
                eventSink.Y(count);
            }
        }

        public virtual void OnNotice(string name, int code, string text)
        {
            if (eventSink != null)
            {
                eventSink.f(name, code, text);
            }
        }

        public virtual void OnChunk(int direction, long total, int length, byte[] data)
        {
            if (eventSink != null)
            {
                eventSink.x(direction, total, length, data);
            }
        }
    }

    /// <summary>
    /// Passes the ContentSource to the base as its EventSink, so the same object receives all
    /// events.
    /// </summary>
    internal class DefaultProtocolClient : ProtocolClient
    {
        public DefaultProtocolClient() : this((ContentSource)null)
        {
        }

        public DefaultProtocolClient(ContentSource source) : base((EventSink)source)
        {
        }
    }
}

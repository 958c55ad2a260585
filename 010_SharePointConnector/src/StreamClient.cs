using System;

namespace SharePointConnector
{
    /// <summary>
    /// Channel wrapper with the same pattern as ProtocolClient: setters rethrow CryptoException as
    /// ConnectionException, getters do not wrap.
    /// </summary>
    internal class StreamClient : StreamBase, IStreamClient, IDisposable
    {
        private ChannelEngine channel = null;
        private IStreamSink sink = null;

        public StreamClient() : this((IStreamSink)null)
        {
        }

        public StreamClient(IStreamSink streamSink) : this(streamSink, null)
        {
        }

        public StreamClient(IStreamSink streamSink, object owner)
        {
            sink = streamSink;
            try
            {
                // A null owner is replaced by this client so the channel always has an owner.
                channel = new ChannelEngine(this, owner == null ? this : owner);
                channel.U(new byte[0]);
                channel.a(0);
                // The initial buffer size of 2048 goes through the call SetBufferSize uses.
                channel.e(2048);
                channel.t(false);
                channel.D(0);
                channel.EY(false);
                channel.wX(true);
                channel.EN(0);
                channel.EC(false);
                // The initial mode of 3 goes through the call SetMode uses.
                channel.hC(3);
            }
            catch (CryptoException)
            {
            }
        }

        /// <summary>
        /// Calling it twice does nothing the second time because channel is nulled.
        /// </summary>
        public void Dispose()
        {
            if (channel != null)
            {
                channel.Dispose();
                channel = null;
            }
        }

        public void SetBufferSize(int value)
        {
            try
            {
                channel.e(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetKeepAlive(bool value)
        {
            try
            {
                channel.t(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public bool IsReady()
        {
            return channel.y();
        }

        public void SetFlushOnWrite(bool value)
        {
            try
            {
                channel.SW(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetLine()
        {
            return channel.Go();
        }

        public void SetEncodingName(string value)
        {
            try
            {
                channel.Ei(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public int GetReadCount()
        {
            return channel.GT();
        }

        public void SetPriority(int value)
        {
            try
            {
                channel.EN(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void AddRecord(int type, byte[] data, string name, string contentType)
        {
            try
            {
                // The data is cloned so later changes to the caller's array do not alter the
                // queued record; null stays null.
                channel.EQ(new CertificateData(type, data != null ? (byte[])data.Clone() : null, name, contentType));
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetMode(int value)
        {
            try
            {
                channel.hC(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string Transform(string value)
        {
            try
            {
                return ((ICryptoEngine)channel).w(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void Reset()
        {
            try
            {
                channel.GQ();
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetNameValue(string name, string value)
        {
            try
            {
                channel.s(name, value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void Close()
        {
            try
            {
                channel.J();
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public virtual void OnRecord(string name, int code, string text)
        {
            if (sink != null)
            {
                sink.m(name, code, text);
            }
        }

        public virtual void OnFlagsList(string name, int code, bool[] flags)
        {
            if (sink != null)
            {
                sink.Y(name, code, flags);
            }
        }

        public virtual void OnPayload(string name, byte[] data, bool flag)
        {
            if (sink != null)
            {
                sink.p(name, data, flag);
            }
        }

        public virtual void OnSegment(string name, int code, string text)
        {
            if (sink != null)
            {
                sink.G(name, code, text);
            }
        }

        public virtual void OnSignal(string name, int code, string text)
        {
            if (sink != null)
            {
                sink.E(name, code, text);
            }
        }

        public virtual void OnMarker(string text)
        {
            if (sink != null)
            {
                sink.p(text);
            }
        }

        public virtual void OnFullRecord(string name, byte[] data, string first, string second, string third, bool[] flags)
        {
            if (sink != null)
            {
                sink.A(name, data, first, second, third, flags);
            }
        }

        public virtual void OnComplexRecord(string first, string second, string third, int[] codes, string[] names, string[] values, string[] types)
        {
            if (sink != null)
            {
                sink.x(first, second, third, codes, names, values, types);
            }
        }

        public virtual void OnPair(string name, string value)
        {
            if (sink != null)
            {
                sink.E(name, value);
            }
        }
    }

    /// <summary>
    /// The settings object becomes the IStreamSink and receives every event.
    /// </summary>
    internal class DefaultStreamClient : StreamClient
    {
        public DefaultStreamClient() : this((StreamSettings)null)
        {
        }

        public DefaultStreamClient(StreamSettings settings) : base((IStreamSink)settings)
        {
        }
    }
}

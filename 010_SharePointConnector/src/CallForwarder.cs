using System;

namespace SharePointConnector
{
    /// <summary>
    /// Forwards engine callbacks to an IDataSink; events are dropped while sink is null.
    /// </summary>
    internal class CallForwarder : IReceiver, IConnectionOptions, IDisposable
    {
        private StreamEngine engine = null;
        private IDataSink sink = null;

        public CallForwarder() : this((IDataSink)null)
        {
        }

        public CallForwarder(IDataSink dataSink) : this(dataSink, null)
        {
        }

        public CallForwarder(IDataSink dataSink, object owner)
        {
            sink = dataSink;
            try
            {
                // Uses this forwarder as owner when none is given, so the engine never gets a null
                // owner.
                engine = new StreamEngine(this, owner == null ? this : owner);
                engine.wq(new byte[0]);
                engine.EY(false);
                engine.wX(true);
                engine.EN(0);
                engine.Ef("");
                engine.wy(0);
                engine.hC(3);
                // Initial value 60 for GZ, matching the value ProtocolClient gives its engine.
                engine.GZ(60);
            }
            catch (CryptoException)
            {
            }
        }

        public void Dispose()
        {
            if (engine != null)
            {
                engine.Dispose();
                engine = null;
            }
        }

        public string Translate(string value)
        {
            try
            {
                return engine.w(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public virtual void OnValue(int code, string text)
        {
            if (sink != null)
            {
                sink.S(code, text);
            }
        }

        public virtual void OnTriple(string name, int code, string text)
        {
            if (sink != null)
            {
                sink.S(name, code, text);
            }
        }

        public virtual void OnBlock(byte[] data, bool flag)
        {
            if (sink != null)
            {
                sink.L(data, flag);
            }
        }

        public virtual void OnIndexed(int index, string text)
        {
            if (sink != null)
            {
                sink.K(index, text);
            }
        }

        public virtual void OnEntry(int code, string text)
        {
            if (sink != null)
            {
                sink.o(code, text);
            }
        }

        public virtual void OnReset()
        {
            if (sink != null)
            {
                sink.C();
            }
        }

        public virtual void OnBinaryRecord(byte[] data, string first, string second, string third, bool[] flags)
        {
            if (sink != null)
            {
                sink.d(data, first, second, third, flags);
            }
        }

        public virtual void OnLabel(string text)
        {
            if (sink != null)
            {
                sink.G(text);
            }
        }
    }
}

using System;

namespace SharePointConnector
{
    /// <summary>
    /// JSON reader wrapper; setters and actions rethrow CryptoException as ConnectionException,
    /// simple getters do not.
    /// </summary>
    internal class JsonReaderWrapper : IJsonTokenReader, IDisposable
    {
        private JsonEngine engine = null;
        private IJsonSink sink = null;

        public JsonReaderWrapper() : this((IJsonSink)null)
        {
        }

        public JsonReaderWrapper(IJsonSink jsonSink) : this(jsonSink, null)
        {
        }

        public JsonReaderWrapper(IJsonSink jsonSink, object owner)
        {
            sink = jsonSink;
            try
            {
                // A null owner is replaced by this wrapper.
                engine = new JsonEngine(this, owner == null ? this : owner);
                engine.F(true);
                engine.c("");
                engine.a("");
                engine.X("");
                engine.l("");
                engine.J(false);
                engine.s(true);
                engine.U("");
                engine.n("");
                engine.I("");
                engine.b("");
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

        public void SetListener(IJsonSink jsonSink)
        {
            sink = jsonSink;
        }

        public void SetTrackComments(bool value)
        {
            try
            {
                engine.F(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetKeyName(string value)
        {
            try
            {
                engine.c(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void SetStringValue(string value)
        {
            try
            {
                engine.a(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public int GetChildCount()
        {
            return engine.c().Count;
        }

        public string GetChildKey(int index)
        {
            // The index is not range-checked here; valid values are 0 to GetChildCount() - 1.
            return ((JsonValue2)engine.c()[index]).s();
        }

        public string GetChildValue(int index)
        {
            return ((JsonValue2)engine.c()[index]).O();
        }

        public string GetCurrentKey()
        {
            return engine.P();
        }

        public int GetTokenType()
        {
            return engine.q();
        }

        /// <summary>
        /// Maps the engine's number to a name: 0 OBJECT, 1 ARRAY, 2 STRING, 3 NUMBER, 4 BOOL, 5
        /// NULL.
        /// </summary>
        public string GetTokenTypeName()
        {
            try
            {
                int type = GetTokenType();
                switch (type)
                {
                    case 0:
                        return "OBJECT";
                    case 1:
                        return "ARRAY";
                    case 2:
                        return "STRING";
                    case 3:
                        return "NUMBER";
                    case 4:
                        return "BOOL";
                    case 5:
                        return "NULL";
                    default:
                        // Any other number raises CryptoException so the catch turns it into
                        // ConnectionException.
                        throw new CryptoException("The Enum value '" + type + "' is invalid.");
                }
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetRawValue()
        {
            return engine.F();
        }

        public void SetInput(string value)
        {
            try
            {
                engine.I(value);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetCurrentText()
        {
            return engine.M();
        }

        public string GetStringContent()
        {
            return engine.U();
        }

        /// <summary>
        /// Offset and count are passed through unchecked; the engine decides what happens when they
        /// exceed the buffer.
        /// </summary>
        public void FillBuffer(char[] buffer, int offset, int count)
        {
            try
            {
                engine.M(buffer, offset, count);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetEscaped(string value)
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

        public void Skip()
        {
            try
            {
                engine.X();
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public int GetIntAt(int index)
        {
            try
            {
                return engine.Gc(index);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public string GetStringAt(int index)
        {
            try
            {
                return engine.GX(index);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public int GetLength()
        {
            try
            {
                return engine.Wn();
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public bool HasKey(string key)
        {
            try
            {
                return engine.h(key);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void MoveNext()
        {
            try
            {
                engine.I();
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public void ResetReader()
        {
            try
            {
                engine.D();
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public bool HasProperty(string name)
        {
            try
            {
                return engine.GF(name);
            }
            catch (CryptoException ex)
            {
                throw new ConnectionException(ex);
            }
        }

        public virtual void OnKey(string key)
        {
            if (sink != null)
            {
                sink.E(key);
            }
        }

        public virtual void OnEnd()
        {
            if (sink != null)
            {
                sink.Q();
            }
        }

        public virtual void OnString(string value)
        {
            if (sink != null)
            {
                sink.S(value);
            }
        }

        public virtual void OnNumber(int type, string value)
        {
            if (sink != null)
            {
                sink.T(type, value);
            }
        }

        public virtual void OnRawText(string text)
        {
            if (sink != null)
            {
                sink.L(text);
            }
        }

        public virtual void OnNamedValue(string value)
        {
            if (sink != null)
            {
                sink.K(value);
            }
        }

        public virtual void OnStart()
        {
            if (sink != null)
            {
                sink.B();
            }
        }

        public virtual void OnToken(string token)
        {
            if (sink != null)
            {
                sink.o(token);
            }
        }
    }

    internal class DefaultJsonReader : JsonReaderWrapper
    {
        public DefaultJsonReader() : this((JsonSettings2)null)
        {
        }

        public DefaultJsonReader(JsonSettings2 settings) : base((IJsonSink)settings)
        {
        }

        /// <summary>
        /// Hides rather than overrides the base method, so the extra MoveNext runs only through a
        /// DefaultJsonReader reference, not through JsonReaderWrapper.
        /// </summary>
        public new void SetKeyName(string value)
        {
            base.SetKeyName(value);
            // Advances the reader right after the key is set.
            this.MoveNext();
        }
    }
}

namespace SharePointConnector
{
    /// <summary>
    /// Base for one request: subclasses fill in the request and read the response, while OnBuffer
    /// collects incoming data into Buffer.
    /// </summary>
    internal abstract class RequestBase
    {
        /// <summary>
        /// Holds the first error only; later errors are ignored so the original cause is what the
        /// caller sees.
        /// </summary>
        protected internal RSSBus.RSBException Error;
        protected internal ChunkBuffer Buffer = new ChunkBuffer();

        protected internal abstract void BuildRequest(HttpExecution execution);

        protected internal abstract void ProcessResponse(HttpExecution execution);

        public RequestBase()
        {
        }

        public string Send(HttpExecution execution, string method)
        {
            return SendRequest(execution, method, null);
        }

        /// <summary>
        /// Order matters: the request is built before the method call sends it, and ProcessResponse
        /// runs only after the response is back.
        /// </summary>
        public string SendRequest(HttpExecution execution, string method, string encoding)
        {
            BuildRequest(execution);
            execution.U(method);
            ProcessResponse(execution);
            return ReadText(encoding);
        }

        public byte[] SendForBytes(HttpExecution execution, string method)
        {
            BuildRequest(execution);
            execution.U(method);
            ProcessResponse(execution);
            return this.ReadBytes();
        }

        public string PostRequest(HttpExecution execution)
        {
            return SendRequest(execution, "POST", null);
        }

        public string GetRequest(HttpExecution execution)
        {
            return SendRequest(execution, "GET", null);
        }

        public string ReadResponse()
        {
            return ReadText(null);
        }

        public string ReadText(string encoding)
        {
            // A recorded error is rethrown instead of returning the partial buffer.
            if (Error != null)
            {
                throw Error;
            }
            // With no encoding, F reads the buffer; otherwise V sets the encoding first and g
            // returns the text in it.
            if (StringUtil.IsNullOrEmpty(encoding))
            {
                return Buffer.F();
            }
            Buffer.V(encoding);
            return Buffer.g();
        }

        public byte[] ReadBytes()
        {
            if (Error != null)
            {
                throw Error;
            }
            return Buffer.n();
        }

        public void OnHeader(int code, string text)
        {
        }

        public void OnLink(string name, int code, string text)
        {
        }

        public void SetError(int code, string message)
        {
            // A zero code is not an error, and an existing Error is never overwritten.
            if (code != 0 && Error == null)
            {
                Error = new RSSBus.RSBException(code.ToString(), message);
            }
        }

        public void OnStatusCode(int code)
        {
        }

        public void OnRedirect(int code, string location)
        {
        }

        public void OnPairValue(string name, string value)
        {
        }

        public void OnTripleValue(int code, string name, string value)
        {
        }

        public void OnFlagValues(string name, bool[] flags)
        {
        }

        public void OnRecordData(string first, string second, string third, string fourth, string fifth, bool flag)
        {
        }

        public void OnBlobData(byte[] data, string first, string second, string third, bool[] flags)
        {
        }

        public void OnMessage(string message)
        {
        }

        public void OnCount(int count)
        {
        }

        public void OnEntry(string name, int code, string text)
        {
        }

        /// <summary>
        /// Only direction 1 is buffered; once an error is recorded, later chunks are dropped so the
        /// error is not masked.
        /// </summary>
        public virtual void OnBuffer(int direction, byte[] data, int offset, int length)
        {
            if (direction == 1 && Error == null)
            {
                try
                {
                    Buffer.t(data, offset, length);
                }
                catch (RSSBus.RSBException ex)
                {
                    // A failed append is stored instead of thrown so the engine's callback is not
                    // interrupted, and ReadText or ReadBytes rethrows it.
                    Error = ex;
                }
            }
        }
    }
}

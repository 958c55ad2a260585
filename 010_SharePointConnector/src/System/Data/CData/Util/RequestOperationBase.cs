using RSSBus;
using SharePointConnector;

namespace System.Data.CData.Util
{
    /// <summary>
    /// The base of the request processors that take a response as text or characters (Open,
    /// Start, WriteText/WriteChars, Flush, Close, ReadResult): the context (x), the paths given
    /// (T) and taken over (cmr), the named values given (R) and handed on (G), the item marker (y)
    /// and the count of rows pushed (f).
    /// </summary>
    internal abstract class RequestOperationBase
    {
        protected internal RSBContext x;
        protected internal StringList<string> cmr = new StringList<string>();
        protected internal StringList<string> T = new StringList<string>();
        protected internal HeaderMap R = new HeaderMap();
        protected internal HeaderMap G = new HeaderMap();
        protected internal string y;
        protected internal int f;

        protected RequestOperationBase()
        {
        }

        protected RequestOperationBase(RSBContext context)
        {
            x = context;
        }

        /// <summary>Takes the context the request runs in.</summary>
        protected internal void r(RSBContext context)
        {
            x = context;
        }

        public virtual void Start()
        {
        }

        public virtual void Open(RSBContext context)
        {
            r(context);
        }

        public virtual void Bind(object sink)
        {
        }

        public virtual void WriteText(string text)
        {
        }

        public virtual void WriteChars(char[] buffer, int offset, int count)
        {
            WriteText(new string(buffer, offset, count));
        }

        public virtual void Flush()
        {
        }

        public virtual void Close()
        {
        }

        public virtual string ReadResult()
        {
            return null;
        }
        public object F;
    }
}

using System;
using EvdeFen.Script;

namespace RSSBus
{
    /// <summary>
    /// The part's script fault: a code (or the name of the operation that failed) and a message.
    /// A ScriptException of the shared runtime (a script's throw keyword, an unknown operation)
    /// is wrapped into one with its code.
    /// </summary>
    public class RSBException : Exception
    {
        private readonly string code;

        public RSBException(string code, string message)
            : base(message)
        {
            this.code = code;
        }

        public RSBException(string code, string message, Exception inner)
            : base(message, inner)
        {
            this.code = code;
        }

        public RSBException(string code, string format, params object[] args)
            : base(args == null || args.Length == 0 ? format : string.Format(format, args))
        {
            this.code = code;
        }

        public RSBException(ScriptException inner)
            : base(inner.Description, inner)
        {
            this.code = inner.Code;
        }

        public string Code
        {
            get { return code; }
        }

        public string GetCode()
        {
            return code;
        }
        public string GetMessage()
        {
            throw new System.NotImplementedException("RSBException.GetMessage");
        }
    }
}

using System;

namespace EvdeFen.Sql
{
    /// <summary>
    /// The engine's error: a code naming where it arose, and the message.
    /// </summary>
    [Serializable]
    public class DataAccessException : Exception
    {
        private readonly string code;

        public DataAccessException(string code, string message)
            : base(message)
        {
            this.code = code;
        }

        public DataAccessException(string code, string message, Exception innerException)
            : base(message, innerException)
        {
            this.code = code;
        }

        public string Code
        {
            get { return code; }
        }

        public string GetCode()
        {
            return code;
        }
    }
}

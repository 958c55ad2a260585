namespace System.Data.CData.MySQL
{
    using System;
    using System.Data.Common;

    /// <summary>
    /// The error a MySQL connection, command or reader reports, with the code of the engine or
    /// of the server.
    /// </summary>
    [Serializable]
    public class MySQLException : DbException
    {
        private string code;

        public MySQLException(string message) : base(message)
        {
        }

        public MySQLException(string code, string message, Exception innerException) : base(message, innerException)
        {
            this.code = code;
        }

        public string Code
        {
            get { return code; }
        }
    }
}

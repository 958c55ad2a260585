namespace EvdeFen.Sql
{
    /// <summary>
    /// A warning a data access reports beside its result.
    /// </summary>
    public class SQLWarning
    {
        private readonly string code;
        private readonly string message;

        public SQLWarning(string code, string message)
        {
            this.code = code;
            this.message = message;
        }

        public string GetCode()
        {
            return code;
        }

        public string GetMessage()
        {
            return message;
        }

        /// <summary>
        /// Shows only the message; the code is still available through GetCode.
        /// </summary>
        public override string ToString()
        {
            return message;
        }
    }
}

using System;

namespace EvdeFen.Script
{
    /// <summary>
    /// A fault in a script: malformed text, an unknown keyword or operation, or a throw keyword.
    /// It carries the name of the script it came from; each part wraps it as its own exception.
    /// </summary>
    public class ScriptException : Exception
    {
        public ScriptException(string scriptName, string message)
            : this(scriptName, null, message)
        {
        }

        public ScriptException(string scriptName, string code, string message)
            : base(string.IsNullOrEmpty(scriptName) ? message : scriptName + ": " + message)
        {
            ScriptName = scriptName;
            Code = code;
            Description = message;
        }

        /// <summary>
        /// The name the script was parsed under, for example "SYS_DATA.RSD".
        /// </summary>
        public string ScriptName { get; private set; }

        /// <summary>
        /// The code of a throw keyword (for example "500"); null for other faults.
        /// </summary>
        public string Code { get; private set; }

        /// <summary>
        /// The message without the script name.
        /// </summary>
        public string Description { get; private set; }
    }
}

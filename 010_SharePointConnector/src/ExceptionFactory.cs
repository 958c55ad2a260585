/*
 * Keeps one shared ExceptionFactory in the static Instance, built by the static constructor, and
 * creates connector exceptions by passing that instance, the source, the message and the arguments
 * to ErrorFormatter.r.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class ExceptionFactory : ConnectorBase4
    {
        public static ExceptionFactory Instance;

        static ExceptionFactory()
        {
            Instance = new ExceptionFactory();
        }

        private StringMap<string, string> messages = null;
        protected internal ExceptionFactory()
        {
            messages = new StringMap<string, string>();
        }

        /// <summary>
        /// Returns the message unchanged unless language equals ErrorFormatter.q and messages.X
        /// gives a non-empty string for it, in which case that string is returned.
        /// </summary>
        public string Localize(string language, string message)
        {
            string result = message;
            if (language.Equals(ErrorFormatter.q))
            {
                string localized = messages.X(message);
                if (!StringUtil.IsNullOrEmpty(localized))
                    result = localized;
            }
            return result;
        }

        public static RSBException CreateException(string source, string message, params object[] args)
        {
            return ErrorFormatter.r(Instance, source, message, args);
        }
    }
}

using System;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Formats the part's messages in the language set by InitConverters. The catalogs hold
    /// Japanese translations (q); any other language keeps the English text.
    /// </summary>
    internal static class ErrorFormatter
    {
        public const string Japanese = "ja";
        /// <summary>
        /// q is the same "ja" value under a second name, so callers using either name select the
        /// Japanese catalogs.
        /// </summary>
        public const string q = Japanese;
        /// <summary>
        /// A process-wide setting: one static field read by every later call, and English until
        /// InitConverters sets another language.
        /// </summary>
        private static string language = "en";

        public static void InitConverters(string lang)
        {
            // A null or empty language resets to English instead of keeping the previous setting.
            language = string.IsNullOrEmpty(lang) ? "en" : lang;
        }

        /// <summary>The message in the current language, formatted with its arguments.</summary>
        public static string w(ConnectorBase4 catalog, string message, params object[] args)
        {
            string text = Translate(catalog, message ?? "");
            // Without arguments the text is returned as it is, so braces in it are not read as
            // format items; with arguments, a stray brace makes string.Format throw
            // FormatException.
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }

        public static string Format(ConnectorBase4 catalog, string message, params object[] args)
        {
            return w(catalog, message, args);
        }

        /// <summary>The script fault with the code and the formatted message.</summary>
        public static RSBException r(ConnectorBase4 catalog, string code, string message, params object[] args)
        {
            return new RSBException(code, w(catalog, message, args));
        }

        public static RSBException CreateException(ConnectorBase4 catalog, string code, string message, params object[] args)
        {
            return r(catalog, code, message, args);
        }

        private static string Translate(ConnectorBase4 catalog, string message)
        {
            // The checks run in this order and the first match decides; a catalog of none of these
            // kinds, including null, gives the message back untranslated.
            if (MessageCatalog.Instance == catalog)
            {
                return MessageCatalog.Instance.Localize(language, message);
            }
            ErrorCatalog errors = catalog as ErrorCatalog;
            if (errors != null)
            {
                return errors.LookupMessage(language, message);
            }
            ConnectorErrorCatalog connectorErrors = catalog as ConnectorErrorCatalog;
            if (connectorErrors != null)
            {
                return connectorErrors.ResolveErrorMessage(language, message);
            }
            ConnectorErrorFactory factory = catalog as ConnectorErrorFactory;
            if (factory != null)
            {
                return factory.ResolveErrorMessage(language, message);
            }
            AmazonErrorMessages amazon = catalog as AmazonErrorMessages;
            if (amazon != null)
            {
                return amazon.Localize(language, message);
            }
            return message;
        }
    }
}

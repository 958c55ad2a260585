/*
 * Keeps one shared instance that looks up translations in a string table, and builds localized
 * DataAccessException objects by passing that instance, an error code, a message format and its
 * arguments to LocaleInitializer.CreateError.
 */
using System;
using System.Security.Cryptography;

namespace ProviderMetadata
{
    internal class JsonErrorFactory : ResourceBase
    {
        public static JsonErrorFactory Instance = null;

        static JsonErrorFactory()
        {
            Instance = new JsonErrorFactory();
        }

        private ConnectionProperties<string, string> translations = null;

        protected internal JsonErrorFactory()
        {
            translations = new ConnectionProperties<string, string>();
        }

        /// <summary>
        /// Returns the given text unless the language equals LocaleInitializer.CurrentLanguage and
        /// the table holds a non-empty translation for that exact text.
        /// </summary>
        public string Localize(string language, string text)
        {
            string result = text;
            bool test = language.Equals(LocaleInitializer.CurrentLanguage);
            string translated;
            if (test)
            {
                translated = translations.Get(text);
                test = StringUtil.IsNullOrEmpty(translated);
                if (!test)
                {
                    result = translated;
                }

            }
            return result;
        }

        public static DataAccessException CreateException(string code, string message, params object[] args)
        {
            DataAccessException exception = LocaleInitializer.CreateError(Instance, code, message, args);
            return exception;
        }
    }
}

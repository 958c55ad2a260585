using System.Globalization;

namespace ProviderMetadata
{
    /// <summary>
    /// The language of the part's messages, and the errors made in it.
    /// </summary>
    internal static class LocaleInitializer
    {
        internal static string CurrentLanguage = "en";

        /// <summary>Sets the language.</summary>
        internal static void P(string language)
        {
            CurrentLanguage = language;
        }

        /// <summary>
        /// An error with the message translated by the resource into the current language, then
        /// formatted with the arguments.
        /// </summary>
        internal static DataAccessException CreateError(ResourceBase resource, string code, string message, object[] args)
        {
            JsonErrorFactory translations = resource as JsonErrorFactory;
            string text = translations == null ? message : translations.Localize(CurrentLanguage, message);
            return new DataAccessException(code, ExceptionFactory.W(text, args));
        }
    }
}

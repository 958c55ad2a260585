using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// The settings shared by every connection of the process (F). None is configured here, so
    /// each lookup gives its default.
    /// </summary>
    internal class GlobalConfig
    {
        internal static readonly GlobalConfig F = new GlobalConfig();

        internal string[] GetConfigAsStringArray(DbOptions option, string[] defaultValue)
        {
            return defaultValue;
        }

        internal string GetConfigAsString(DbOptions option)
        {
            return "";
        }
    }
}

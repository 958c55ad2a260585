/*
 * Reads a named setting as the requested type, falling back to a default.
 */
namespace DALRITRO.Framework
{
    public interface IReadConfig
    {
        TSetting ReadConfigSetting<TSetting>(string settingName, TSetting defaultValue = default(TSetting));
    }
}

/*
 * Describes the host: hosting flags, machine instance, web or background execution mode, and raw
 * setting lookup.
 */
namespace DALRITRO.Framework
{
    public enum ExecutionMode
    {
        WebServer,
        BackgroundWorker
    }

    public interface IEnvironment
    {
        bool IsInAzure { get; }
        bool IsAppService { get; }
        string GetMachineInstance();
        ExecutionMode ExecutionMode { get; }
        string ReadConfigSetting(string settingName);
    }
}

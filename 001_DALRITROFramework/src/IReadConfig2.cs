/*
 * Extends the setting reader with the path of its configuration source.
 */
namespace DALRITRO.Framework
{
    public interface IReadConfig2 : IReadConfig
    {
        string ConfigPath { get; }
    }
}

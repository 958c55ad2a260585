/*
 * Exposes a database connection string to its consumers.
 */
namespace DALRITRO.Framework
{
    public interface IReadConnection
    {
        string ConnectionString { get; }
    }
}

/*
 * Marks a payload type that carries a settable sharding ID, as sharded queues require.
 */
namespace DALRITRO.SharedModels.Contracts.Queues
{
    public interface IShardable
    {
        string ShardingID { get; set; }
    }
}

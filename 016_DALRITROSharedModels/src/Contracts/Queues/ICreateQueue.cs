/*
 * Factory contract that opens sharded or non-sharded queues by name.
 */
namespace DALRITRO.SharedModels.Contracts.Queues
{
    public interface ICreateQueue
    {
        IShardedQueue CreateShardedQueue(string queueName);
        INonShardedQueue CreateNonShardedQueue(string queueName);
    }
}

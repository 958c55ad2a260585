/*
 * Contract for a named queue partitioned by sharding ID. Messages are enqueued per shard, peeked
 * and locked, and then released with their shard ID.
 */
using System.Threading.Tasks;

namespace DALRITRO.SharedModels.Contracts.Queues
{
    public interface IShardedQueue
    {
        string QueueName { get; }

        void EnqueueSession<T>(QueueMessage<T> message, string shardingID) where T : class;

        /// <summary>
        /// T must implement IShardable, so every payload read here exposes its sharding ID.
        /// </summary>
        QueueMessage<T> PeekAndLock<T>() where T : IShardable;

        void Release<T>(QueueMessage<T> message, string shardingID);

        long Count();

        Task<bool> Clear();
    }
}

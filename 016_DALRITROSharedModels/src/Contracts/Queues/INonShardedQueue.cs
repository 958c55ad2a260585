/*
 * Contract for a named queue of typed messages without sharding: enqueue, receive, count and
 * asynchronous clear.
 */
using System.Threading.Tasks;

namespace DALRITRO.SharedModels.Contracts.Queues
{
    public interface INonShardedQueue
    {
        string QueueName { get; }

        void Enqueue<T>(QueueMessage<T> message) where T : class;

        QueueMessage<T> Receive<T>() where T : class;

        long Count();

        Task<bool> Clear();
    }
}

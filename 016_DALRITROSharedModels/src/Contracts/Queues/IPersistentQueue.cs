/*
 * Contract for a named, persistent queue of typed messages. It supports peeking, dequeuing with an
 * optional visibility timeout, deleting a given message, clearing the queue and reading a nullable
 * time for the oldest message.
 */
using System.Collections.Generic;

namespace DALRITRO.SharedModels.Contracts.Queues
{
    public interface IPersistentQueue
    {
        string QueueName { get; }

        long Count();

        void Enqueue<T>(QueueMessage<T> message) where T : class;

        IEnumerable<T> Peek<T>() where T : class;

        QueueMessage<T> Dequeue<T>() where T : class;

        QueueMessage<T> Dequeue<T>(System.TimeSpan visibilityTimeout) where T : class;

        void Delete<T>(QueueMessage<T> message) where T : class;

        void Clear();

        System.DateTime? GetOldestMessage();
    }
}

/*
 * Message bus that does nothing: pushes are dropped, listening starts nothing, and this class
 * never raises the event.
 */
using System;
using System.Collections.Concurrent;
using DALRITRO.SharedModels.Models.Notifications;

namespace DALRITRO.SharedModels.Contracts.MessageBus
{
    public class NoMessageBus : IMessageBus
    {
        public event ProcessMessageEventHandler MessageAvailable;

        public NoMessageBus()
        {
        }

        public T BlockingPop<T>(string key, TimeSpan timeout)
        {
            // Returns at once with the type's default, such as null or 0, and ignores the timeout.
            return default(T);
        }

        public void Push<T>(string key, T value)
        {
        }

        public void StartListening()
        {
        }
    }
}

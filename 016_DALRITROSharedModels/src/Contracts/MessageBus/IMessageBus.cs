/*
 * Contract for a message bus keyed by string: typed values are pushed and popped per key, and
 * SignalR messages arrive through an event.
 */
using System;
using System.Collections.Concurrent;
using DALRITRO.SharedModels.Models.Notifications;

namespace DALRITRO.SharedModels.Contracts.MessageBus
{
    public interface IMessageBus
    {
        event ProcessMessageEventHandler MessageAvailable;

        /// <summary>
        /// Waits for a value under the key, for at most the given timeout.
        /// </summary>
        T BlockingPop<T>(
            string key, 
            TimeSpan timeout
        );

        void Push<T>(
            string key, 
            T value
        );
        void StartListening();
    }

    public delegate void ProcessMessageEventHandler(SignalRMessage signalRMessage);
}

using System;
using System.Collections.Generic;
using System.Threading;

namespace DALRITRO.Infrastructure
{
    /// <summary>
    /// Hands one response to its subscribers. The response may arrive before or after a
    /// subscriber does: a late subscriber gets the response that has already arrived. A
    /// subscriber that asks to be marshalled runs on the synchronization context it subscribed on,
    /// when there is one.
    /// </summary>
    public class SubscribeToResponse<T> : ISubscribeToResponse<T>
    {
        private readonly object _lock = new object();
        private readonly List<Action<T>> _subscribers = new List<Action<T>>();
        private bool _available;
        private T _response;

        public void Subscribe(Action<T> onComplete)
        {
            Subscribe(onComplete, false);
        }

        public void Subscribe(Action<T> onComplete, bool marshalToDispatcher)
        {
            var context = marshalToDispatcher ? SynchronizationContext.Current : null;
            Action<T> subscriber = context == null ? onComplete : (r => context.Post(_ => onComplete(r), null));
            lock (_lock)
            {
                if (!_available)
                {
                    _subscribers.Add(subscriber);
                    return;
                }
            }
            subscriber(_response);
        }

        /// <summary>Delivers the response to every subscriber so far and keeps it for later ones.</summary>
        public void ResponseAvailable(T response)
        {
            Action<T>[] subscribers;
            lock (_lock)
            {
                _response = response;
                _available = true;
                subscribers = _subscribers.ToArray();
                _subscribers.Clear();
            }
            foreach (var subscriber in subscribers)
            {
                subscriber(response);
            }
        }
    }
}

/*
 * Keeps each message bus key bound to one element type. The first type used with a key is recorded
 * in a shared dictionary. Any later use of that key with a different type throws an exception
 * naming the recorded type, the requested type, the key and the attempted action.
 */
using System;
using System.Collections.Concurrent;
using DALRITRO.SharedModels.Models.Notifications;

namespace DALRITRO.SharedModels.Contracts.MessageBus
{
    public class MessageBusTypeException : Exception
    {
        public MessageBusTypeException(Type cacheType, Type elementType, string key, string action)
        {
            CacheType = cacheType;
            ElementType = elementType;
            Key = key;
            Action = action;
        }

        public Type CacheType { get; private set; }
        public Type ElementType { get; private set; }
        public string Key { get; private set; }
        public string Action { get; private set; }
        /// <summary>
        /// Built from the stored properties on each read, because the base Exception receives no
        /// message text.
        /// </summary>
        public override string Message 
        {
            get
            {
                return $"Attempt to {Action} element(s) of type {ElementType} for a message bus of type {CacheType} (key = \"{Key}\")."; 
            }
        }
    }

    public static class MessageBusValidation
    {
        public static void CheckType<T>(
            ConcurrentDictionary<string, Type> types, 
            string key, 
            string action
        )
        {
            // GetOrAdd records typeof(T) only when the key is new. For example, a first call with
            // int for key "a" records int; a later call with string for "a" gets int back and
            // throws.
            var type = types.GetOrAdd(key, typeof(T));
            if (type != typeof(T))
                throw new MessageBusTypeException(type, typeof(T), key, action);
        }
    }
}

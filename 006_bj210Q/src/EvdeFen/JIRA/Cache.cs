using System;

namespace EvdeFen.JIRA {
    static class Cache {
        public static object Get(SharedMemory memory, string key) {
            object value;
            return memory.Values.TryGetValue(key, out value) ? value : null;
        }

        public static void Set(SharedMemory memory, string key, object value) {
            memory.Values[key] = value;
        }

        public static object Get(ActionProperties props, string key) {
            return Get(props.GetSharedMemory(), key);
        }

        public static void Put(ActionProperties props, string key, object value) {
            Set(props.GetSharedMemory(), key, value);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;

namespace bj210Q {
    static class LookupMapKeys {
        /// <summary>
        /// Lazy: the map's keys are read only as the caller iterates, and each is cast to string.
        /// </summary>
        internal static IEnumerable<string> Keys(this LookupMap<string, object> map) {
            var keys = map.GetKeys();
            while (keys.BV()) { yield return (string)keys.Bo(); }
        }
    }
}

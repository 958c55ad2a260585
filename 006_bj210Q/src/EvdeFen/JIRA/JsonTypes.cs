using System;

namespace EvdeFen.JIRA {
    /// <summary>The value kinds JsonBuilder.Put takes, named after the value class.</summary>
    static class JsonTypes<T> {
        public const JsonValue String = JsonValue.String;
        public const JsonValue Number = JsonValue.Number;
        public const JsonValue Boolean = JsonValue.Boolean;
        public const JsonValue Object = JsonValue.Object;
        public const JsonValue Array = JsonValue.Array;
    }
}

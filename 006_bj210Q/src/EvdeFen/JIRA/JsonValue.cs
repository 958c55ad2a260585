using System;

namespace EvdeFen.JIRA {
    enum JsonValue {
        String,
        Number,
        Boolean,
        Object,
        Array,
        Null
    }
}

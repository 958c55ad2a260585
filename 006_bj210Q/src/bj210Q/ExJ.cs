using System;

namespace bj210Q {
    /// <summary>The "rssis" profile's property table: the full connection-property definitions.</summary>
    sealed class ExJ : Wx {
        public override string[] AR() { return new global::JiraDataProvider.ConnectionPropertyDefinitions().GetPropertyDefinitions(); }
    }
}

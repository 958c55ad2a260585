using System;

namespace bj210Q {
    /// <summary>The "odatah" profile's property table: the full connection-property definitions.</summary>
    sealed class ExS : Wx {
        public override string[] AR() { return new global::JiraDataProvider.ConnectionPropertyDefinitions().GetPropertyDefinitions(); }
    }
}

using System;

namespace bj210Q {
    /// <summary>The "ado" profile's property table: JiraPropertyTable's records.</summary>
    sealed class Exq : Wx {
        public override string[] AR() { return new JiraPropertyTable().AR(); }
    }
}

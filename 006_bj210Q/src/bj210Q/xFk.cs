using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>SetTimeTrackingSettings.</summary>
    sealed class xFk : ActionStep {
        protected override void Run(ActionProperties props) { new SetTimeTrackingSettings().Execute(props); }
    }
}

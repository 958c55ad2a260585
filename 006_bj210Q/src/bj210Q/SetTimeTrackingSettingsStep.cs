using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>SetTimeTrackingSettings.</summary>
    sealed class SetTimeTrackingSettingsStep : ActionStep {
        protected override void Run(ActionProperties props) { new SetTimeTrackingSettings().Execute(props); }
    }
}

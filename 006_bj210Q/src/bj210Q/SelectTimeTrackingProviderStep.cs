using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>SelectTimeTrackingProvider.</summary>
    sealed class SelectTimeTrackingProviderStep : ActionStep {
        protected override void Run(ActionProperties props) { new SelectTimeTrackingProvider().Execute(props); }
    }
}

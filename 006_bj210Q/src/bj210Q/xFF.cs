using System;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>SelectTimeTrackingProvider.</summary>
    sealed class xFF : ActionStep {
        protected override void Run(ActionProperties props) { new SelectTimeTrackingProvider().Execute(props); }
    }
}

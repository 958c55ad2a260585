using System;

namespace bj210Q {
    /// <summary>GetTimeTrackingSettings: the options of configuration/timetracking/options as one row.</summary>
    sealed class GetTimeTrackingSettingsOperation : IOperationStep {
        public string GetResultName() { return ""; }
        public void RunStep(OperationContext context) {
            var request = new JiraRequestStep(context);
            // BaseApiUrl must end with '/', because the path is appended directly.
            request.l(null, context.GetSetting("BaseApiUrl") + "configuration/timetracking/options");
            // Each returned row is pushed with its own names and values.
            foreach (var row in request.n("get")) {
                context.GetOutput().CZ(row.GetNames());
                context.GetOutput().Bo(row.GetValues());
                context.PushRow();
            }
        }
    }
}

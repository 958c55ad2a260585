using System;
using System.Linq;
using EvdeFen.Sql;
using EvdeFen.JIRA;

namespace bj210Q {
    /// <summary>
    /// Runs one of the JIRA actions as an operation step: the step's settings are the action's
    /// inputs (with the connection's), and the rows it commits are the step's rows.
    /// </summary>
    abstract class ActionStep : IOperationStep {
        public string GetResultName() { return ""; }

        public void RunStep(OperationContext context) {
            var settings = new NameValueCollection();
            ValueRow row = context.GetSettings();
            var names = row.GetNames(); var values = row.GetValues();
            for (int i = 0; i < names.Count; i++) {
                settings.AddWithoutName(names[i], values[i]);
            }
            var connection = context.GetObject("connection") as SqlConnectionBase ?? new SqlConnectionBase("");
            var props = new ActionProperties(connection, settings);
            Run(props);
            foreach (var committed in props.GetCommittedRows()) {
                foreach (var pair in committed) {
                    context.SetOutputValue(pair.Key, pair.Value);
                }
                context.PushRow();
            }
        }

        protected abstract void Run(ActionProperties props);
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace bj210Q {
    /// <summary>
    /// An operation's context: its settings, shared objects, the input row,
    /// the output row being built and the rows pushed; RunAndCollect and RunAndPush run a sub-step.
    /// </summary>
    class OperationContext {
        private readonly ValueRow settings;
        private readonly ValueRow input;
        private readonly LookupMap<string, object> objects = new LookupMap<string, object>();
        private ValueRow output = new ValueRow();
        internal readonly List<ValueRow> Rows = new List<ValueRow>();
        public OperationContext(ValueRow settings, ValueRow input) { this.settings = settings; this.input = input ?? new ValueRow(); }
        public string GetSetting(string name) { return settings.GetValue(name); }
        public ValueRow GetSettings() { return settings.Copy(); }
        public void SetObject(string name, object value) { objects.Put(name, value); }
        public object GetObject(string name) { return objects.Get(name); }
        public ValueRow GetOutput() { return output; }
        public ValueRow GetInput() { return input; }
        public void SetOutputValue(string name, string value) { output.SetValue(name, value); }
        public void PushRow() { Rows.Add(output); output = new ValueRow(); }
        /// <summary>Runs a step with other settings and returns the rows it pushed.</summary>
        public ValueRow[] RunAndCollect(IOperationStep step, ValueRow stepSettings) {
            var sub = new OperationContext(stepSettings, input);
            foreach (var key in objects.Keys()) { sub.SetObject(key, objects.Get(key)); }
            step.RunStep(sub);
            return sub.Rows.ToArray();
        }
        /// <summary>Runs a step with other settings; the rows it pushes are this context's rows.</summary>
        public void RunAndPush(IOperationStep step, ValueRow stepSettings) {
            foreach (var row in RunAndCollect(step, stepSettings)) { Rows.Add(row); }
        }
        /// <summary>Runs a request for an operation: each row of the reply goes to the operation's OnRow.</summary>
        public void VY(IOperationStep handler, ValueRow requestSettings, nk owner, ValueRow row) {
            var operation = owner as RestOperation;
            if (operation != null) {
                requestSettings = requestSettings.Copy();
                requestSettings.SetValue("url", operation.Url);
                requestSettings.SetValue("requesttype", operation.Method);
                requestSettings.SetValue("repeatelementxpath", operation.RepeatPath);
            }
            foreach (var result in RunAndCollect(handler, requestSettings)) {
                if (operation != null) { operation.OnRow(result); } else { Rows.Add(result); }
            }
        }
        public void Hd(RestRequestStep handler, ValueRow requestSettings, object owner) { RunAndPush(handler, requestSettings); }
    }
}

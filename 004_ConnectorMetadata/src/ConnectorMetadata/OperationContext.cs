using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using EvdeFen.Script;

namespace ConnectorMetadata
{
    /// <summary>
    /// The request runtime's context under the names this part calls it by: an operation runs on
    /// an input record with the shared objects (connection, query, queryid, file,
    /// language.service) and writes its rows. Inner operations run in a child context.
    /// </summary>
    internal sealed class OperationContext : ScriptContext<ConnectionProperties>, IRequestContext
    {
        private ConnectionProperties pendingRow;

        /// <summary>Runs an operation in a new outermost context and returns its rows.</summary>
        public static List<ConnectionProperties> Run(ActionBase operation, ConnectionProperties input, IDictionary<string, object> objects)
        {
            OperationContext context = new OperationContext();
            if (objects != null)
            {
                foreach (KeyValuePair<string, object> entry in objects) context.SetObject(entry.Key, entry.Value);
            }
            List<ConnectionProperties> rows = new List<ConnectionProperties>();
            context.Call(operation, input, row => rows.Add((ConnectionProperties)row));
            if (objects != null)
            {
                // A downloaded workbook is kept for the connection's later requests.
                object temporary = context.GetObject("TemporaryExcelFile");
                if (temporary != null) objects["TemporaryExcelFile"] = temporary;
            }
            return rows;
        }

        /// <summary>Runs this part's operations; other operations go to the runtime.</summary>
        protected override void Execute(object operation)
        {
            ActionBase action = operation as ActionBase;
            if (action != null)
            {
                action.Execute(this);
                return;
            }
            base.Execute(operation);
        }

        public string GetValue(string name) { return GetInputItem().GetValue(name); }

        public int GetValueCount(string name) { return GetInputItem().GetValueCount(name); }

        public string GetValueAt(string name, int index) { return GetInputItem().GetValueAt(name, index); }

        public void SetValue(string name, string value) { GetOutputItem().SetValue(name, value); }

        public void SetValueAt(string name, string value, int index) { GetOutputItem().SetValueAt(name, value, index); }

        public ConnectionProperties GetInput() { return GetInputItem(); }

        public ConnectionProperties GetOutput() { return GetOutputItem(); }

        /// <summary>A new record holding a copy of the input.</summary>
        public ConnectionProperties CopyInput() { return RecordFactory.Copy(GetInputItem()); }

        /// <summary>
        /// Emits the output values as one row, on top of the inner row handed to a sink last,
        /// and starts the next row empty.
        /// </summary>
        public void WriteRow()
        {
            if (pendingRow == null)
            {
                PushItem();
                return;
            }
            ConnectionProperties row = RecordFactory.Copy(pendingRow);
            row.CopyFrom(GetOutputItem());
            pendingRow = null;
            GetOutputItem().Clear();
            PushItem(row);
        }

        public void RunOperation(ActionBase operation, ConnectionProperties request, IRecordSink sink)
        {
            Call(operation, request, row =>
            {
                pendingRow = (ConnectionProperties)row;
                if (sink != null) sink.HandleRecord(pendingRow);
            });
        }

        public void RunOperation(ActionBase operation, ConnectionProperties request, IConnectionAware sink)
        {
            Call(operation, request, row =>
            {
                if (sink != null) sink.ApplyResponse((ConnectionProperties)row);
            });
        }

        public void RunOperationAsOwnRows(ActionBase operation, ConnectionProperties request)
        {
            Call(operation, request);
        }
    }
}

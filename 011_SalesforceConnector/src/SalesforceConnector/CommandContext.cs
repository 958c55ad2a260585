namespace SalesforceConnector
{
    /// <summary>
    /// The context an operation runs in: its input row, the output row it fills and pushes, the
    /// shared objects ("connection", "query", "statement") and the operations it calls.
    /// </summary>
    internal class CommandContext : EvdeFen.Script.ScriptContext<DataRow2>, IRequestExecutor
    {
        /// <summary>The row a called operation last handed to the sink; it is the output row until pushed.</summary>
        private DataRow2 current;

        /// <summary>Pushes the output row and starts an empty one.</summary>
        public void EndRow()
        {
            DataRow2 row = GetCurrentRow();
            PushItem(row);
            if (current != null) current = null;
            else row.ClearAttrs(null);
        }

        public void AddColumn(string name, string value) { GetCurrentRow().SetValue(name, value); }

        public DataRow2 CreateRow() { return CreateItem(); }

        /// <summary>Pushes the output row: the row of the column (or item) named, with its description.</summary>
        public void BF(string name, string description) { EndRow(); }

        public void SetParameter(string name, object value) { SetObject(name, value); }

        public void ExecuteCommand(object operation, DataRow2 input) { Call(operation, input); }

        public DataRow2[] ExecuteForRows(object operation, DataRow2 input) { return Query(operation, input); }

        /// <summary>Runs the operation with the sink; each row it pushes goes to the sink and leaves this context's output row alone.</summary>
        public void ae(object operation, DataRow2 input, IExecutionContext sink, DataRow2 output)
        {
            Call(operation, input, row => sink.OnRecord((DataRow2)row));
        }

        public DataRow2 GetCurrentRow() { return current ?? GetOutputItem(); }

        /// <summary>
        /// Runs the operation with the sink: each row it pushes becomes this context's output row,
        /// which the sink receives (and may push).
        /// </summary>
        public void Execute(object operation, DataRow2 input, IExecutionContext sink)
        {
            DataRow2 saved = current;
            try
            {
                Call(operation, input, row =>
                {
                    current = (DataRow2)row;
                    sink.OnRecord(current);
                });
            }
            finally
            {
                current = saved;
            }
        }

        /// <summary>Starts the operation on its own thread; its rows are read from the job.</summary>
        public BulkJobRequest BJ(object operation, DataRow2 input) { return new BulkJobRequest(this, operation, input); }

        protected override void Execute(object operation)
        {
            ICommand command = operation as ICommand;
            if (command != null)
            {
                command.Execute(this);
                return;
            }
            base.Execute(operation);
        }
    }
}

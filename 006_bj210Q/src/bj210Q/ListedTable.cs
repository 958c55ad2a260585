using System;

namespace bj210Q {
    /// <summary>A table's description and extra info, as ListTables and ListViews report it.</summary>
    class ListedTable {
        internal readonly string Name; internal string Description;
        internal readonly LookupMap<string, string> Extra = new LookupMap<string, string>();
        public ListedTable(string name) { Name = name; }
        public void SV(string description) { Description = description; }
        public void h(string key, string value) { Extra.Put(key, value); }

        /// <summary>Pushes the tables as result rows: name, description and extra info.</summary>
        internal static void Push(OperationContext context, FMq<ListedTable> tables) {
            foreach (var table in tables) {
                context.SetOutputValue("TableName", table.Name);
                context.SetOutputValue("Description", table.Description);
                var keys = table.Extra.GetKeys();
                while (keys.BV()) {
                    string key = (string)keys.Bo();
                    context.SetOutputValue(key, table.Extra.Get(key));
                }
                context.PushRow();
            }
        }
    }
}

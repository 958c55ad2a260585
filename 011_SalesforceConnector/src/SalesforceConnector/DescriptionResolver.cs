namespace SalesforceConnector
{
    /// <summary>
    /// The descriptions of tables and columns for IncludeMetadataDescription: the object labels
    /// (describeGlobal) and field labels (describeSObject) of the objects named.
    /// </summary>
    internal class DescriptionResolver : ICommand
    {
        private readonly ItemList<string> objectNames;
        private readonly NameDictionary<string, string> descriptions = new NameDictionary<string, string>();

        public DescriptionResolver(ItemList<string> objectNames)
        {
            this.objectNames = objectNames;
        }

        public void Execute(CommandContext context)
        {
            foreach (DataRow2 table in context.ExecuteForRows(new ConnectionObjectHandler(), context.GetInputItem()))
            {
                descriptions.Nv(table.GetValue("tablename"), table.GetValue("label"));
            }
            foreach (string name in objectNames)
            {
                DataRow2 input = new DataRow2();
                input.CopyFrom(context.GetInputItem());
                input.SetValue("objectname", name);
                foreach (DataRow2 field in context.ExecuteForRows(new ColumnNameHandler(), input))
                {
                    descriptions.Nv(name + "." + field.GetValue("name"), field.GetValue("label"));
                }
            }
        }

        /// <summary>The description of the table.</summary>
        public string Q(string table) { return table == null ? null : descriptions.U(table); }

        /// <summary>The description of the column.</summary>
        public string x(string table, string column) { return descriptions.U(table + "." + column); }
    }
}

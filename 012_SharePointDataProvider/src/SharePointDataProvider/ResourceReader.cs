using EvdeFen.Script;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// Reads the table scripts of the connection's schema (SchemaRegistry) by name: g() gives a
    /// script's text, j() the fields of its info block as items (info:name, info:type "data" or
    /// "input", info:datatype, info:iskey, info:description and the other: settings).
    /// </summary>
    internal class ResourceReader
    {
        private readonly IDataConnection connection;

        public ResourceReader(IDataConnection connection, object unused)
        {
            this.connection = connection;
        }

        /// <summary>The text of the named script.</summary>
        public string g(string name)
        {
            return SchemaRegistry.ForProvider(connection.GetSchemaName()).GetSchema(name);
        }

        /// <summary>The attr and input fields of the script.</summary>
        public ItemList<ConnectionParameters> j(string scriptText)
        {
            ItemList<ConnectionParameters> fields = new ItemList<ConnectionParameters>();
            ScriptInfo info = ScriptDocument.Parse("resource", scriptText).Info;
            Add(fields, info.Attrs, "data");
            Add(fields, info.Inputs, "input");
            return fields;
        }

        private static void Add(ItemList<ConnectionParameters> fields, System.Collections.Generic.List<ScriptInfoField> list, string type)
        {
            if (list == null)
            {
                return;
            }
            foreach (ScriptInfoField field in list)
            {
                ConnectionParameters item = new ConnectionParameters();
                item.SetValue("info:name", field.Name);
                item.SetValue("info:type", type);
                item.SetValue("info:datatype", field.Get("xs:type") ?? "string");
                item.SetValue("info:iskey", field.Get("key") ?? "false");
                item.SetValue("info:description", field.Description);
                item.SetValue("other:internalcolumnname", field.Get("other:internalcolumnname"));
                item.SetValue("other:reflectvalue", field.Get("other:reflectvalue"));
                fields.Add(item);
            }
        }
    }
}

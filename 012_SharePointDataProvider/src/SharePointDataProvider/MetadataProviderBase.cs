namespace SharePointDataProvider
{
    /// <summary>
    /// A handler that describes the columns of tables: each field of the response becomes a column
    /// row pushed in the context.
    /// </summary>
    internal abstract class MetadataProviderBase : HandlerBase
    {
        protected internal bool dfp = true;

        /// <summary>
        /// The default keeps the name unchanged. Key matching below uses the raw name, so renaming
        /// here never changes iskey.
        /// </summary>
        protected internal virtual string NormalizeName(string word)
        {
            return word;
        }

        /// <summary>
        /// This is called once per column with the table and column names set, before that column's
        /// row is written.
        /// </summary>
        protected internal virtual void ApplyOptions(RequestOptions describeTableArgs)
        {
        }

        /// <summary>Pushes one column row a column of the entity's table.</summary>
        protected internal virtual void ApplyUserGroupColumns(RowSet writer, RequestContext request, string tableName, TableDefinition builder, ColumnSet options, QueryOptions describeColumnArgs, string description)
        {
            // Each column of the definition becomes one row, in list order; columnname and
            // other:internalcolumnname get the same value.
            foreach (RowRecord column in builder.dhf)
            {
                RequestOptions columnArgs = new RequestOptions();
                columnArgs.S = tableName;
                columnArgs.d = column.H;
                columnArgs.G = true;
                ApplyOptions(columnArgs);
                request.SetOutputValue("columnname", column.H);
                request.SetOutputValue("other:datasourcedatatype", column.Type);
                request.SetOutputValue("iskey", StringHelper.ToBooleanText(column.A));
                request.SetOutputValue("other:internalcolumnname", column.H);
                request.SetOutputValue("TableName", tableName);
                request.SetOutputValue("DataTypeName", HandlerBase.y(TypeMapper.s(column.Type)));
                request.SetOutputValue("BaseCatalogName", siteConnection.GetCatalogName());
                request.SetOutputValue("BaseSchemaName", siteConnection.GetSchemaName());
                request.SetOutputValue("Description", description);
                request.PushOutput();
            }
        }

        /// <summary>
        /// Reads the site's service metadata (the settings' url + "/$metadata") and hands each
        /// entity type, with its properties as columns (the key properties flagged), to
        /// ApplyUserGroupColumns; then each entity set, under its name, with the columns of the
        /// entity type it names.
        /// </summary>
        protected internal void y(RequestContext context)
        {
            System.Xml.XmlDocument document = GetXml(requestSettings.GetValue("url") + "/$metadata", "application/xml");
            System.Collections.Generic.Dictionary<string, TableDefinition> types = new System.Collections.Generic.Dictionary<string, TableDefinition>();
            foreach (System.Xml.XmlElement entity in document.GetElementsByTagName("EntityType", "*"))
            {
                TableDefinition definition = new TableDefinition();
                definition.u = entity.GetAttribute("Name");
                System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                // GetElementsByTagName searches all descendants, so a PropertyRef anywhere under
                // the entity marks a key.
                foreach (System.Xml.XmlElement key in entity.GetElementsByTagName("PropertyRef", "*"))
                {
                    keys.Add(key.GetAttribute("Name"));
                }
                // Only direct Property children become columns; Property elements nested deeper
                // are skipped.
                foreach (System.Xml.XmlNode node in entity.ChildNodes)
                {
                    System.Xml.XmlElement property = node as System.Xml.XmlElement;
                    if (property != null && property.LocalName == "Property")
                    {
                        RowRecord column = new RowRecord();
                        column.H = NormalizeName(property.GetAttribute("Name"));
                        column.Type = property.GetAttribute("Type");
                        column.A = keys.Contains(property.GetAttribute("Name"));
                        definition.dhf.Add(column);
                    }
                }
                // The key is the schema namespace and type name, the form an EntitySet's
                // EntityType attribute uses; for example "Ns" and "Item" give "Ns.Item". A later
                // type of the same key replaces the earlier one.
                types[((System.Xml.XmlElement)entity.ParentNode).GetAttribute("Namespace") + "." + definition.u] = definition;
                // Each type is pushed under its own name, so a type that an entity set names
                // yields its rows twice: once here and once under the set's name.
                ApplyUserGroupColumns(new RowSet(), context, definition.u, definition, new ColumnSet(), new QueryOptions(), null);
            }
            foreach (System.Xml.XmlElement set in document.GetElementsByTagName("EntitySet", "*"))
            {
                TableDefinition definition;
                // Sets whose entity type is not in the document are skipped.
                if (types.TryGetValue(set.GetAttribute("EntityType"), out definition))
                {
                    ApplyUserGroupColumns(new RowSet(), context, set.GetAttribute("Name"), definition, new ColumnSet(), new QueryOptions(), null);
                }
            }
        }
    }
}

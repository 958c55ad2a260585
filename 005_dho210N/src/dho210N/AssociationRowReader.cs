/*
 * Turns association lookups into flat rows that pair an object id with an associated id, and
 * queues any further result pages. ha runs first. It stores the command and decides from the table
 * name whether the table is an association table. It then takes the two output column names either
 * from the table's column metadata (expanded mode) or uses the fixed names Id and AssociationId
 * along with a type map from the input. hd then merges each response item with the input item. It
 * emits rows either for a continuation page, whose context was packed into rows@next, or for every
 * association type found in a first page. Each batch that has a paging.next.link is packed into a
 * pipe-joined string and handed to the page provider, at most once per distinct string.
 */
using EvdeFen.Sql;

namespace dho210N
{
    internal class AssociationRowReader : FQK
    {
        /// <summary>
        /// Each entry is read as a pair. Index 0 is the key prefix of that association's results in
        /// a response item, and index 1 is the value written to the Type column. It is used only
        /// when associations are not expanded.
        /// </summary>
        private JavaStyleList<string[]> objectIdToAssociationMap = new JavaStyleList<string[]>();
        /// <summary>
        /// Every continuation string already handed to the page provider, so a string that shows up
        /// again in a later response is not queued a second time.
        /// </summary>
        private JavaStyleList<string> generatedAssociationURLs = new JavaStyleList<string>();
        private string tableName;
        private string colNameOfObjectId;
        private string colNameOfAssociationId;
        private string associationType;
        private HubSpotOperationContext pluginCmd;
        private QP pageProvider;
        private bool isAssociationTable;
        private bool expandAssociations;

        public override void ha(HubSpotOperationContext cmd)
        {
            this.pluginCmd = cmd;
            tableName = cmd.GetInput("transform:tableName");
            // The table counts as an association table only when the Associations check passes and
            // the CustomObject check fails. A name that passes both checks takes the
            // non-association path.
            isAssociationTable = ax.UU(tableName, "Associations", true) && !ax.Uq(tableName,
                "CustomObject", true);
            if (isAssociationTable)
            {
                expandAssociations = ax.fM(cmd.GetInput("ExpandAssociations"), false);


                if (expandAssociations)
                {
                    // In expanded mode, both column names and the single association type come
                    // from the table's metadata rather than from fixed names.
                    SetColNames();
                }
                else
                {
                    // Without expansion, one table covers several association types, so each row
                    // also carries a Type column taken from this map.
                    objectIdToAssociationMap = HubSpotCallHandler.I(cmd.GetInput("objectTypeSingularMap"));
                    colNameOfObjectId = "Id";
                    colNameOfAssociationId = "AssociationId";
                }
            }
        }


        /// <summary>
        /// The result depends on the flag set in ha, so ha has to run before this is asked.
        /// </summary>
        public override bool hx()
        {
            return isAssociationTable;
        }


        public override void hd(HubSpotScriptItem s)
        {
            // The input item is combined with the response item s, and all later row reads go to
            // mySubset. Only the rows@next and NextOffset checks read s directly.
            HubSpotScriptItem mySubset = this.pluginCmd.GetInputItem();
            mySubset.vy(true);
            ax.Ur(s, mySubset, false);
            // The provider is fetched lazily. It must be set before AddNextURLToMap runs, because
            // that method calls it without a null check.
            if (pageProvider == null)
            {
                pageProvider = (QP)pluginCmd.GetObject("PageProvider");
            }

            // A rows@next value that passes this check is a continuation string built by
            // AddNextURLToTable. Parts 1 to 4 are the id value, id column, association column and
            // type. For example, LINK|123|Id|AssociationId|contact yields id 123, columns Id and
            // AssociationId, and type contact.
            if (ax.US(s.GetValue("rows@next"), HubSpotV3Urls.N(false), true))
            {
                string[] cont = ax.Vf(s.GetValue("rows@next"), "|");
                string id = cont[1];
                string idNamePair = cont[2];
                string assoColName = cont[3];
                string type = cont[4];
                ProcessNextURLSchemaRow(mySubset, id, idNamePair, assoColName, type);
            }
            else
            {
                // A first page can carry its own NextOffset, which is queued and deduplicated like
                // any other continuation.
                if (!ax.LZ(s.GetValue("NextOffset")))
                {
                    AddNextURLToMap(s.GetValue("NextOffset"));
                }

                if (expandAssociations)
                {
                    AddSchemaTableRow(mySubset, associationType, "");
                }
                else
                {
                    // Every configured type is scanned in the same item. A type with no results
                    // emits no rows and queues no next link.
                    for (int i = 0; i < objectIdToAssociationMap.Size(); i++)
                    {
                        string[] myTypes = objectIdToAssociationMap.Get(i);
                        AddSchemaTableRow(mySubset, myTypes[0], myTypes[1]);
                    }
                }
            }

            if (pageProvider == null)
            {
                pageProvider = (QP)pluginCmd.GetObject("PageProvider");
            }
        }


        public override bool he()
        {
            return true;
        }


        /// <summary>
        /// Walks type.results.0.id, type.results.1.id and so on until the first missing index,
        /// pushing one row per associated id with the item's own id as the object id. For type
        /// deals with two results, it pushes two rows and then checks deals.paging.next.link. In
        /// expanded mode singularType is empty, so no Type column is written here. The empty type
        /// still travels in the continuation string, though.
        /// </summary>
        private void AddSchemaTableRow(HubSpotScriptItem s, string type, string singularType)
        {
            int i = 0;
            while (s.GetValue(type + ".results." + i + ".id") != null)
            {
                this.pluginCmd.SetOutput(colNameOfObjectId, s.GetValue("id"));
                this.pluginCmd.SetOutput(colNameOfAssociationId, s.GetValue(type + ".results." + i + ".id"));
                if (!expandAssociations)
                {
                    this.pluginCmd.SetOutput("Type", singularType);
                }

                this.pluginCmd.PushItem();
                i++;
            }

            // Only a batch that produced rows looks for a next link, so a page with no results
            // ends the chain.
            if (i > 0)
            {
                AddNextURLToTable(s, type, s.GetValue("id"), colNameOfObjectId, colNameOfAssociationId,
                    singularType);
            }
        }

        /// <summary>
        /// Continuation responses hold their results at the top level, so ids are read from
        /// results.N.id without a prefix. The column names and type come from the continuation
        /// string, not from the fields set in ha.
        /// </summary>
        private void ProcessNextURLSchemaRow(HubSpotScriptItem s, string id, string idNamePair,
            string assoColName, string type)
        {
            int i = 0;
            while (s.GetValue("results." + i + ".id") != null)
            {
                this.pluginCmd.SetOutput(idNamePair, id);
                this.pluginCmd.SetOutput(assoColName, s.GetValue("results." + i + ".id"));
                this.pluginCmd.SetOutput("Type", type);
                this.pluginCmd.PushItem();
                i++;
            }

            if (i > 0)
            {
                // The same context is packed again, so the chain can continue across any number of
                // pages.
                AddNextURLToTable(s, "", id, idNamePair, assoColName, type);
            }
        }


        private void AddNextURLToTable(HubSpotScriptItem s, string prefix, string idValue, string idField,
            string assoColumn, string type)
        {
            // For prefix deals, the key read is deals.paging.next.link.
            string pre = s.GetValue((ax.LZ(prefix) ? "" : prefix + ".") + "paging.next.link");
            if (!ax.LZ(pre))
            {
                // The order must match the indexes hd reads back: link, id value, id column,
                // association column, type. A pipe inside any part would shift those indexes.
                string next = pre + "|" +
                              idValue + "|" + idField + "|" +
                              assoColumn + "|" + type;

                AddNextURLToMap(next);
            }
        }

        /// <summary>
        /// Columns are split by the ax.LZ test on their other:toAssociatedTable info. One group
        /// sets the object id column, and the other sets the association id column and
        /// associationType. If several columns fall into one group, the last one in metadata order
        /// wins.
        /// </summary>
        private void SetColNames()
        {
            ColumnInfo[] allColumns = gg.p(this.pluginCmd, tableName).I();
            foreach (var column in allColumns)
            {
                if (ax.LZ(column.GetExtraInfo("other:toAssociatedTable")))
                {
                    colNameOfObjectId = column.GetColumnName();
                }
                else
                {
                    colNameOfAssociationId = column.GetColumnName();
                    associationType = column.GetExtraInfo("other:toAssociatedTable");
                }
            }
        }

        private void AddNextURLToMap(string nextPageStr)
        {
            bool alreadyContains = generatedAssociationURLs.Contains(nextPageStr);
            if (!alreadyContains)
            {
                generatedAssociationURLs.Add(nextPageStr);
                // Only strings seen for the first time reach the provider. pageProvider must
                // already have been set by hd.
                pageProvider.xd(nextPageStr);
            }
        }
    }
}

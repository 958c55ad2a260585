using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// Describes the object of the "objectname" (or "tablename") input (SOAP describeSObject): one
    /// row per field, with the object's child relationships as comma lists (relationshipnames,
    /// childtables, childtableRelatedFields, cascadeDeletes, deprecatedAndHiddens) on every row.
    /// </summary>
    internal class ColumnNameHandler : SoapOperationBase, ICommand, IResponseHandler
    {
        private TextBuilder relationshipNames;
        private TextBuilder childTables;
        private TextBuilder relatedFields;
        private TextBuilder cascadeDeletes;
        private TextBuilder deprecated;

        public void Execute(CommandContext context)
        {
            string objectName = StringUtil.Coalesce(context.GetInput("objectname"), context.GetInput("tablename"));
            if (StringUtil.IsNullOrEmpty(objectName))
            {
                throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "ObjectName", "DescribeObject");
            }
            // New lists on every run, so a reused handler starts with no relationships from an
            // earlier object.
            relationshipNames = new TextBuilder();
            childTables = new TextBuilder();
            relatedFields = new TextBuilder();
            cascadeDeletes = new TextBuilder();
            deprecated = new TextBuilder();
            // The relationship lists must be complete before the field rows below are written,
            // because every row copies them.
            SoapCall.Run(this, context, SoapCall.Enterprise, false, "describeSObject", c => c.Q("sObjectType", objectName), "/Envelope/Body/describeSObjectResponse/result/childRelationships", new RelationshipCollector(this));
            XmlDocumentWriter reply = (XmlDocumentWriter)context.GetObject("soap:response");
            System.Xml.XmlElement result = reply.Find("/Envelope/Body/describeSObjectResponse/result");
            // No result element in the reply gives no rows.
            if (result == null) return;
            // Only "fields" children become rows. The other parts of the result are read only
            // through the relationship lists.
            foreach (System.Xml.XmlNode node in result.ChildNodes)
            {
                System.Xml.XmlElement field = node as System.Xml.XmlElement;
                if (field == null || field.LocalName != "fields") continue;
                DataRow2 row = context.GetCurrentRow();
                row.dm(false);
                SoapRequest.Flatten(row, "", field);
                // Both input names are set, so the row answers to whichever one was used.
                row.SetValue("objectname", objectName);
                row.SetValue("tablename", objectName);
                row.SetValue("relationshipnames", relationshipNames.ToString());
                row.SetValue("childtables", childTables.ToString());
                row.SetValue("childtableRelatedFields", relatedFields.ToString());
                row.SetValue("cascadeDeletes", cascadeDeletes.ToString());
                row.SetValue("deprecatedAndHiddens", deprecated.ToString());
                context.EndRow();
            }
        }

        void IResponseHandler.CollectErrors(CommandContext context) { }

        void IResponseHandler.HandleResults(ItemList<DataRow2> rows) { }

        private void AddRelationship(DataRow2 row)
        {
            // A child relationship with no name is left out of all five lists.
            if (StringUtil.IsNullOrEmpty(row.GetValue("relationshipName"))) return;
            // All five lists are written in the same step for each named relationship, so the nth
            // entry of each belongs to the same relationship. Change them together.
            if (relationshipNames.x() > 0)
            {
                relationshipNames.du(",");
                childTables.du(",");
                relatedFields.du(",");
                cascadeDeletes.du(",");
                deprecated.du(",");
            }
            relationshipNames.du(row.GetValue("relationshipName"));
            childTables.du(row.GetValue("childSObject"));
            relatedFields.du(row.GetValue("field"));
            // A missing flag is written as "false" so that no list entry is empty.
            cascadeDeletes.du(StringUtil.Coalesce(row.GetValue("cascadeDelete"), "false"));
            deprecated.du(StringUtil.Coalesce(row.GetValue("deprecatedAndHidden"), "false"));
        }

        private sealed class RelationshipCollector : IResponseHandler
        {
            private readonly ColumnNameHandler owner;

            public RelationshipCollector(ColumnNameHandler owner) { this.owner = owner; }

            /// <summary>
            /// Each row handed here adds one relationship to the owner's lists. No errors are
            /// collected.
            /// </summary>
            public void CollectErrors(CommandContext context) { owner.AddRelationship(context.GetCurrentRow()); }

            public void HandleResults(ItemList<DataRow2> rows) { }
        }
    }
}

/*
 * Reports a fixed list of fourteen analytics views, each written as one set of values on the
 * request context. Execute returns early when ColumnLister.dh rejects the context. Otherwise it
 * configures dcr and dcn, reads the url setting once, and calls AddView for each view with that
 * URL plus a lower-case path.
 */
namespace DevOpsConnector
{
    internal class AnalyticsListViewsCommand : ViewMetadataBuilder, IOperation
    {
        /// <summary>
        /// Writes one view. The name doubles as TableRealName, schema and catalog come from dcr,
        /// the type is always VIEW, and context.Dj() is called after the values are set. The entity
        /// value can differ from the name, as with Dates and CalendarDate.
        /// </summary>
        private void AddView(IRequestContext context, string name, string href, string kind, string entity)
        {
            context.gl("TableName", name);
            context.gl("BaseSchemaName", dcr.GetSchemaName());
            context.gl("BaseCatalogName", dcr.GetCatalogName());
            context.gl("TableType", "VIEW");
            context.gl("entity", entity);
            context.gl("other:TableHref", href);
            context.gl("other:TableKind", kind);
            context.gl("other:TableRealName", name);
            context.Dj();
        }

        public void Execute(IRequestContext context)
        {
            if (!ColumnLister.dh(context))
            {
                return;
            }
            L(context);
            ConnectionConfigurator configurator = new ConnectionConfigurator();
            configurator.Initialize(context, dcr, dcn);
            string baseUrl = dcn.Dz("url");
            this.AddView(context, "Areas", baseUrl + "/areas", "EntitySet", "Area");
            this.AddView(context, "BoardLocations", baseUrl + "/boardlocations", "EntitySet", "BoardLocation");
            this.AddView(context, "Dates", baseUrl + "/dates", "EntitySet", "CalendarDate");
            this.AddView(context, "Iterations", baseUrl + "/iterations", "EntitySet", "Iteration");
            this.AddView(context, "Projects", baseUrl + "/projects", "EntitySet", "Project");
            this.AddView(context, "Tags", baseUrl + "/tags", "EntitySet", "Tag");
            this.AddView(context, "Teams", baseUrl + "/teams", "EntitySet", "Team");
            this.AddView(context, "Users", baseUrl + "/users", "EntitySet", "User");
            this.AddView(context, "WorkItems", baseUrl + "/workitems", "EntitySet", "WorkItem");
            this.AddView(context, "WorkItemLinks", baseUrl + "/workitemlinks", "EntitySet", "WorkItemLink");
            this.AddView(context, "WorkItemRevisions", baseUrl + "/workitemrevisions", "EntitySet", "WorkItemRevision");
            this.AddView(context, "WorkItemSnapshot", baseUrl + "/workitemsnapshot", "EntitySet", "WorkItemSnapshot");
            this.AddView(context, "WorkItemBoardSnapshot", baseUrl + "/workitemboardsnapshot", "EntitySet", "WorkItemBoardSnapshot");
            this.AddView(context, "WorkItemTypeFields", baseUrl + "/workitemtypefields", "EntitySet", "WorkItemTypeField");
        }

        /// <summary>
        /// Returns null, so this operation has no display name.
        /// </summary>
        public string GetDisplayName()
        {
            return null;
        }
    }
}

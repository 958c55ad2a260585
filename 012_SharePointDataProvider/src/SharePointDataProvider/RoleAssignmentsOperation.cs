namespace SharePointDataProvider
{
    /// <summary>
    /// The role assignments of a list (RoleAssignmentReader): _api/web/lists/GetByTitle(listName)/roleassignments, each with its MemberDeferred and RoleDefinitionBindingsDeferred links.
    /// </summary>
    internal class RoleAssignmentsOperation : RestJsonOperation
    {
        protected override string Address()
        {
            return SiteUrl() + "_api/web/lists/GetByTitle('" + (In("listName") ?? "").Replace("'", "''") + "')/roleassignments";
        }
    }
}

namespace SharePointDataProvider
{
    /// <summary>
    /// The member of a role assignment: the address of its MemberDeferred link.
    /// </summary>
    internal class RoleAssignmentMemberOperation : RestJsonOperation
    {
        protected override string Address()
        {
            return In("MemberDeferred");
        }
    }
}

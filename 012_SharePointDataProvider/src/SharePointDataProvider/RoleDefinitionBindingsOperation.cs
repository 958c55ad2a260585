namespace SharePointDataProvider
{
    /// <summary>
    /// The role definitions bound by a role assignment: the address of its RoleDefinitionBindingsDeferred link.
    /// </summary>
    internal class RoleDefinitionBindingsOperation : RestJsonOperation
    {
        protected override string Address()
        {
            return In("roledefinitionbindingsdeferred");
        }
    }
}

namespace SharePointDataProvider
{
    /// <summary>
    /// spsUpdateRole: changes a role definition. 010 holds the operation (SharePointConnector.UpdateRoleOperation, an RSBOperation); this
    /// part runs that one through RequestContext.RunRsb.
    /// </summary>
    internal class UpdateRoleOperation : SharePointConnector.UpdateRoleOperation, IOperation
    {
        public void Execute(RequestContext context)
        {
            context.RunRsb(this);
        }
    }
}

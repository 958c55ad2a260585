/*
 * Provides a credential operation for connections. A connection counts as valid when
 * AwsCredentialResolver.NeedsAssumedRole returns true for it. The created operation copies the
 * input item, marks it with UseOriginalCredentials=true, then applies credentials and assumes the
 * role through AwsCredentialResolver, in that order.
 */
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
    internal class OperationProvider : BaseOperation
    {
        public override RSBOperation CreateOperation()
        {
            return new OperationProvider.UseOriginalCredentialsOperation();
        }

        public override RSBOperation CreateNullOperation()
        {
            return null;
        }

        public override bool IsConnectionValid(IDataConnection connection)
        {
            return AwsCredentialResolver.NeedsAssumedRole((ConnectionInfo)connection);
        }

        // Nested Types
        private sealed class UseOriginalCredentialsOperation : RSBOperation
        {
            // Methods
            public void Exec(RSBContext context)
            {
                ConnectionInfo connection = (ConnectionInfo)context.GetObject("connection");

                RSBItem item = context.CreateItem();
                StringUtil.wK(context.GetInputItem(), item, false);
                // Set before both resolver calls, so both receive the marked item.
                item.SetAttr("UseOriginalCredentials", "true");

                // ApplyCredentials runs before AssumeRoleCredentials on the same connection. No
                // output item is pushed.
                AwsCredentialResolver.ApplyCredentials(item, connection);
                AwsCredentialResolver.AssumeRoleCredentials(context, connection, item);
            }

            public string Info()
            {
                return null;
            }
        }
    }
}

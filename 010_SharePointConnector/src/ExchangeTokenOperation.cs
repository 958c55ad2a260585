/*
 * Provides the two Azure Blob OAuth operations and the request builder they share.
 * ProviderSettings uses ResolveAuthOperation for the authorization URL and ExchangeTokenOperation
 * for other token requests. Each operation copies the input into a fresh item, wraps it in
 * AzureStorageAuth, and hands it to its base class's flow.
 */
using RSSBus;
using EvdeFen.Sql;
using SharePointConnector;

namespace SharePointConnector {
internal sealed class ExchangeTokenOperation : OAuthOperationBase {

    public override void Exec(RSBContext context) {
      RSBItem item = context.CreateItem();
      StringUtil.wK(context.GetInputItem(), item, false);
      this.RunAuthentication(context, new AzureStorageAuth(item));
    }
}
internal sealed class ResolveAuthOperation : TokenAcquisitionOperation {

    public override void Exec(RSBContext context) {
      RSBItem item = context.CreateItem();
      StringUtil.wK(context.GetInputItem(), item, false);
      this.RunOAuthFlow(context, new AzureStorageAuth(item));

    }
}
/// <summary>
/// Holds one prepared item and returns it as the request item, with Azure Storage as the resource
/// name.
/// </summary>
internal sealed class AzureStorageAuth : TokenRequestBuilder {
    private readonly RSBItem requestItem;

    public AzureStorageAuth(RSBItem inputItem)
    {
        this.requestItem = inputItem;
    }
    /// <summary>
    /// Whatever the base builder adds lands on the same stored item, so a second call reuses and
    /// changes that one object.
    /// </summary>
    public override RSBItem CreateRequestItem(RSBContext context) {
            base.BuildRequestItem(context, this.requestItem);
            // This flag is set after the base builder runs, so whatever the base builder set for
            // UseEvdeFenCallback is replaced with "true".
            this.requestItem.SetAttr("UseEvdeFenCallback", "true");
            return this.requestItem;
        }

        public override string GetResourceName() {
            var empty = "https://storage.azure.com/";
            return empty;
        }

        public override string GetResourceOverride() {
            var empty = "IOrOSmSkJB4JslPlW1ncyVm9mFH23NNJMcvtxAO3P+1QlTn1lHXJ51B2h6+zNgRR";
            return empty;
        }

        public override string GetScopeOverride() {
            var empty = "tgv/dR3t+pir+B5QPi8GFrz9bzSlWk8nRoAzPTnv8ny0epavnb3+/+ZXgkZ1JdQT";
            return empty;
        }
    }
}

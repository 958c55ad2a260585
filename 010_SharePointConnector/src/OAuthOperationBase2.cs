/*
 * Empty operation base: Exec does nothing and Info returns an empty string.
 */
using RSSBus;
namespace SharePointConnector {
	internal class OAuthOperationBase2 : RSSBus.RSBOperation {
		public virtual void Exec(RSSBus.RSBContext context) {
		}
		public string Info() {
			return "";
		}
	}
}

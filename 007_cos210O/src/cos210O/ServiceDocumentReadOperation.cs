using System;

namespace cos210O {
	/// <summary>
	/// Reads the service document at the request URL: one item per entity set, with its name,
	/// its address (href) and its kind.
	/// </summary>
	internal class ServiceDocumentReadOperation : IOperation {
		public void lj(OperationContext context) {
			OperationItem request = context.FR();
			Bc.CopyAttributes(context.Fe(), request, false);
			request.RF("method", "GET");
			request.RF("repeatElementXPath", "/json/value");
			request.RF("setcustompaths", "/json/value");
			foreach (OperationItem set in context.PI(new JsonRequestOperation(), request)) {
				OperationItem item = context.FR();
				item.RF("name", set.Fj("name"));
				item.RF("href", set.Fj("url"));
				item.RF("kind", Bc.Coalesce(set.Fj("kind"), "EntitySet"));
				context.PushItem(item);
			}
		}

		public string eI() {
			return "";
		}
	}
}

using System;

namespace cos210O {
	/// <summary>
	/// Reads one entity at the request URL (httpmethod, GET by default) and pushes it as an item.
	/// </summary>
	internal class EntityReadOperation : IOperation {
		public void lj(OperationContext context) {
			OperationItem request = context.FR();
			Bc.CopyAttributes(context.Fe(), request, false);
			request.RF("method", Bc.Coalesce(request.Fj("httpmethod"), "GET"));
			request.RF("repeatElementXPath", "/");
			request.RF("setcustompaths", "");
			context.Pu(new JsonRequestOperation(), request);
		}

		public string eI() {
			return "";
		}
	}
}

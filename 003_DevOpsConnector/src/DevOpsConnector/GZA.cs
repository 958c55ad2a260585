using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The JSON reader of one request, for the request context it runs in.
	/// </summary>
	internal class GZA : JsonReplyReader {
		private readonly IRequestContext context;

		public GZA(IRequestContext context) {
			this.context = context;
		}

		public IRequestContext GetContext() {
			return context;
		}
	}
}

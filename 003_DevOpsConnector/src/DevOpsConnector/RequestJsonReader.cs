using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The JSON reader of one request, for the request context it runs in.
	/// </summary>
	internal class RequestJsonReader : JsonReplyReader {
		private readonly IRequestContext context;

		public RequestJsonReader(IRequestContext context) {
			this.context = context;
		}

		public IRequestContext GetContext() {
			return context;
		}
	}
}

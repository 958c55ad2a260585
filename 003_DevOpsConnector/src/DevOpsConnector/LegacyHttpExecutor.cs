using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The request sender of the older HTTP stack: runs the request's script like the default one,
	/// for its query, reporting to the events it is given.
	/// </summary>
	internal class LegacyHttpExecutor : DefaultRequestExecutor {
		private readonly SQLQuery query;
		private readonly IEventBase events;

		public LegacyHttpExecutor(CacheSession factory, IRequestContext context, object state, ObjectDictionary settings, SQLQuery query, IEventBase events)
			: base(factory, context, state, settings) {
			this.query = query;
			this.events = events;
		}
	}
}

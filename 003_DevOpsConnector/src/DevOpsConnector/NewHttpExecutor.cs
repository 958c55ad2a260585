using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The request sender of the newer HTTP stack: runs the request's script like the default one,
	/// reporting to the events it is given.
	/// </summary>
	internal class NewHttpExecutor : DefaultRequestExecutor {
		private readonly IEventBase events;

		public NewHttpExecutor(CacheSession factory, IRequestContext context, object state, ObjectDictionary settings, IEventBase events)
			: base(factory, context, state, settings) {
			this.events = events;
		}
	}
}

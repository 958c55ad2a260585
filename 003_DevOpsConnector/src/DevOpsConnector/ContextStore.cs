using System;
using System.Runtime.CompilerServices;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What the part keeps per connection between requests (the project id it looked up, for
	/// example): Get and Set by name for the connection a request runs on. n builds a connection's
	/// data-access chain: the scripts (RsdConnection), the schema's filter when it has one, the
	/// client-side query engine for the enhanced options, and the layer that reconnects after
	/// recoverable errors.
	/// </summary>
	internal static class ContextStore {
		private static readonly ConditionalWeakTable<object, ObjectDictionary> values = new ConditionalWeakTable<object, ObjectDictionary>();

		private static ObjectDictionary ValuesOf(IRequestContext context) {
			object connection = context.GetObject("connection") ?? context;
			return values.GetOrCreateValue(connection);
		}

		public static object Get(IRequestContext context, string name) {
			return ValuesOf(context).Get(name);
		}

		public static void Set(IRequestContext context, string name, object value) {
			ValuesOf(context).Put(name, value);
		}

		public static IDataAccess n(IDataConnection connection, DataAccessOptions options, FilteredDataAccess filter) {
			IDataAccess access = new RsdConnection(connection, null);
			if (filter != null) {
				filter.SetNext(access);
				access = filter;
			}
			if (options == DataAccessOptions.EnhancedQuery) {
				access = new ExecutionModel(connection, access);
			}
			return new ResilientDataAccess(connection, access);
		}
	}
}

using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A row source whose page requests are queued (up to Capacity at a time) and run in order, each
	/// with the page key it was queued with.
	/// </summary>
	internal class SyncedRowSource : SequentialReader {
		public int Capacity = 1;
		public readonly Queue<string> Queue = new Queue<string>();

		public SyncedRowSource(DataAccessBase access, DevOpsConnection connection, IRequestContext context, IDataStatement statement, SQLQuery query, QueryParameterCollection parameters, object state, ObjectDictionary options)
			: base(access, connection, context, statement, query, parameters, state, options) {
		}

		public override void WriteRow(string row) {
			if (!StringUtil.QL(row)) {
				lock (this) {
					Queue.Enqueue(row);
				}
			}
			base.WriteRow(row);
		}

		public override void Reset() {
			lock (this) {
				Queue.Clear();
			}
			base.Reset();
		}
	}
}

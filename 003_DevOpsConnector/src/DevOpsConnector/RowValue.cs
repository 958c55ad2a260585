using System.Data;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class RowValue {
		public virtual bool IsEmpty() {
			return default(bool);
		}

		public virtual void AddValue(object value) {
		}
	}
}

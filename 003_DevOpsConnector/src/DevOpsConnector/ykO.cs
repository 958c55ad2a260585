using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ykO {
		public virtual void Initialize() {
		}

		protected internal virtual string GetDefaultSchema() {
			return default(string);
		}
	}
}

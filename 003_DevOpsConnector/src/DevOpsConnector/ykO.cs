using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ykO {
		public virtual void Initialize() {
		}

		protected internal virtual string GetDefaultSchema() {
			return default(string);
		}
		protected internal dynamic GetConnection(params object[] args) { throw new NotImplementedException("ykO.GetConnection"); }
		protected internal dynamic y(params object[] args) { throw new NotImplementedException("ykO.y"); }
	}
}

using EvdeFen;
using System.Diagnostics.CodeAnalysis;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ITypeRegistry {
		public virtual GZr CreateReader() {
			return default(GZr);
		}

		public virtual void HandleHeader(string name, string value) {
		}

		public virtual void HandleError(Exception e) {
		}

		public virtual void HandleStatus(int code, String message) {
		}
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class UpdateCommandBase : AzureDevOpsCommand {
		public virtual void RunOperation(RecordReader reader) {
		}

		public virtual void AddRow(DataRow2 row) {
		}

		public virtual void SendUpdate(DataRow2 row) {
		}

		public virtual void BuildUpdateUrl() {
		}
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class UpdateCommandBase : AzureDevOpsCommand {
		// the result rows of the rows sent
		protected internal ValueList<DataRow2> s = new ValueList<DataRow2>();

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

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class TestConnectionCommandBase : AzureDevOpsCommand {
		public virtual void ResolveBaseUrl() {
		}

		public virtual void BuildProjectsUrl() {
		}

		/// <summary>
		/// The API version the connection names (AzureDevOpsServiceAPI), 6.0 when it names none.
		/// </summary>
		protected internal string L() {
			return StringUtil.yG(Connection == null ? null : Connection.GetConnectionProperty("AzureDevOpsServiceAPI"), "6.0");
		}
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class TestConnectionCommandBase : AzureDevOpsCommand {
		public virtual void ResolveBaseUrl() {
		}

		public virtual void BuildProjectsUrl() {
		}
	}
}

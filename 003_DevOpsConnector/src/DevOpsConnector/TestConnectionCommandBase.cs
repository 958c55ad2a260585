using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Tests a connection: sets the command up with the connection's settings (which checks them
	/// and signs in), then reads one address of the service. A failed request or refused
	/// credentials raise the service's error. Subclasses choose the address: ResolveBaseUrl the
	/// host, BuildProjectsUrl the list of projects.
	/// </summary>
	internal class TestConnectionCommandBase : AzureDevOpsCommand {
		public virtual void ResolveBaseUrl() {
		}

		public virtual void BuildProjectsUrl() {
		}

		public override void Execute(IRequestContext context) {
			base.Execute(context);
			ResolveBaseUrl();
			BuildProjectsUrl();
			OpSettings.Gh(Url);
			OpSettings.P("GET");
			FetchRows(TypeRegistry, Settings, OpSettings);
		}
	}
}

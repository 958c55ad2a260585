using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// The part's data connection: the provider options of ProviderConfiguration and the data-access chain that
	/// ProviderConfiguration builds over the part's operations.
	/// </summary>
	internal class ProjectDataConnection : ProjectDataConnectionBase {
		/// <summary>The integration the connection serves ("ado").</summary>
		internal readonly string integration;

		internal ProjectDataConnection(string integration) : base(ProviderConfiguration.f) {
			this.integration = integration;
		}

		protected override IDataAccess CreateDataAccess() {
			return ProviderConfiguration.E(this, DataAccessOptions.Default);
		}
	}
}

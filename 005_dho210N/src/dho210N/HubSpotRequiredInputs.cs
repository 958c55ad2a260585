/*
 * Maps five table names to one input column each through X.V, for example emailsubscriptions to
 * Email.
 */
using dho210N;
using EvdeFen.Sql;


namespace dho210N {
internal class HubSpotRequiredInputs : FKt {
	public override void vv() {
		X.V("emailsubscriptions", new string[] { "Email" });
		X.V("contactsinlist", new string[] { "ListId" });
		X.V("formfields", new string[] { "FormGuid" });
		X.V("formsubmissions", new string[] { "FormGuid" });
		X.V("crmassociations", new string[] { "FromObjectId" });
	}
}
}

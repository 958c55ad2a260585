/*
 * Fills in the HubSpot OAuth authorize and token endpoints and placeholder client values, then
 * hands connection setup to the base class. The vf override passes this source's property names
 * and options to w, q and G.
 */
using EvdeFen.Sql;

namespace dho210N
{
    internal class HubSpotOAuthSetup : OAuthSourceSetup
    {
        public HubSpotOAuthSetup()
        {
            m = default(OAuthSourceSetup.iH);
        }

        public override void eQ(HubSpotOperationContext cmd, IDataConnection conn, HubSpotScriptItem props)
        {
            t = "https://app.hubspot.com/oauth/authorize";
            cir = "https://api.hubapi.com/oauth/v1/token";
            j = "YOUR_CLIENT_ID";
            cit = "YOUR_CLIENT_SECRET";
            // The endpoint and client fields are assigned before base.eQ runs, so the base setup
            // sees these values.
            base.eQ(cmd, conn, props);
        }

        public override void vf()
        {
            w("PageSize");
            w("UseDisplayNames");
            w("UseSimpleNames");
            w("Archived");
            w("APIKey");
            w("ExpandAssociations");
            q("NumberColumnMode", "DOUBLE,DECIMAL,STRING");
            G("retrystatuscodes", false, null, false, "500");
        }
    }
}

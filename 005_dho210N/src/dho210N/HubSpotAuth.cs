/*
 * Prepares the HubSpot option set from a connection. Two helper calls receive both objects first.
 * Then the token and authorize endpoints are set, AggregateFormat and UseDropdownLabels are copied
 * depending on the ax.LZ check, and retrystatuscodes is rewritten so that in both branches the
 * list begins with 500.
 */
namespace dho210N
{
    /// <summary>
    /// Class that implements OAuth options for HubSpot driver.
    /// </summary>
    internal class HubSpotAuth
    {
        public static void SetOAuthOptions(CC connection, HubSpotScriptItem options)
        {

            gg.Y(options, connection);

            FKI.A(connection, options, "WGc8po/YpuwIMm5OjyCDmQmEhfj08iK3TiJgrRTUCWB0fag589zTDYCAZP5zgkio", "ONo9DrayDhymTiAK0Wmgk7lbxpPvWXIYRXBn9r73I0wbZ8EXEHaOOvUrWK885kS4", FKI.a);

            options.SetValue("access_token_url", "https://api.hubapi.com/oauth/v1/token");
            options.SetValue("authorize_url", "https://app.hubspot.com/oauth/authorize");
            // The connection key is mixed case, but the option key is the lowercase
            // aggregateformat, while UseDropdownLabels below keeps its casing.
            if (!ax.LZ(connection.GetConnectionProperty("AggregateFormat")))
            {
                options.SetValue("aggregateformat", connection.GetConnectionProperty("AggregateFormat"));
            }

            if (!ax.LZ(connection.GetConnectionProperty("UseDropdownLabels")))
            {
                options.SetValue("UseDropdownLabels", connection.GetConnectionProperty("UseDropdownLabels"));
            }

            if (!ax.LZ(options.GetValue("retrystatuscodes")))
            {
                // The builder starts at 500, and each entry of arr adds a comma and the entry:
                // entries 429 and 503 give 500,429,503, and a 500 already in the list would appear
                // twice.
                var sb = new TextBuilder("500");
                string[] arr = ax.Vp(options.GetValue("retrystatuscodes"), true);
                for (int i = 0; i < arr.Length; i++)
                {
                    sb.va("," + arr[i]);
                }
                options.SetValue("retrystatuscodes", sb.ToString());
            }
            else
            {
                options.SetValue("retrystatuscodes", "500");
            }
        }
    }
}

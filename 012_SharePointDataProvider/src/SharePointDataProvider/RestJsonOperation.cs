using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;

namespace SharePointDataProvider
{
    /// <summary>
    /// The _api reads the role and version operations share: a GET of the address the subclass
    /// gives (JSON, odata=verbose), one row an object of d.results (or d itself): its plain
    /// values, each deferred link as &lt;Name&gt;Deferred, the type of its __metadata as type,
    /// and the Low and High of BasePermissions as PermissionLow and PermissionHigh.
    /// </summary>
    internal abstract class RestJsonOperation : IOperation
    {
        protected RequestContext context;

        /// <summary>The address of the GET.</summary>
        protected abstract string Address();

        protected string In(string name)
        {
            return context.GetInputValue(name);
        }

        /// <summary>The site's URL, ending in "/".</summary>
        protected string SiteUrl()
        {
            string site = StringHelper.qd(In("siteurl"), In("url") ?? "");
            // When the inputs give no site, the named connection supplies it; with no connection
            // the result is just "/".
            if (StringHelper.IsNullOrEmpty(site))
            {
                ConnectionInfo connection = context.GetNamedObject("connection") as ConnectionInfo;
                site = connection == null ? "" : connection.GetSiteUrl();
            }
            return site.EndsWith("/") ? site : site + "/";
        }

        public void Execute(RequestContext requestContext)
        {
            context = requestContext;
            HttpRequest request = new HttpRequest(requestContext.mx());
            request.wT(Address());
            // odata=verbose asks for the "d" / "results" envelope that Execute reads below.
            request.qj("application/json;odata=verbose");
            if (!StringHelper.IsNullOrEmpty(In("OAuthAccessToken")))
            {
                request.y("Bearer " + In("OAuthAccessToken"));
            }
            HttpResponseReader reader = new HttpResponseReader(request);
            string text = new HttpSender().I(reader, "GET");
            // Any status other than 200 throws, including other 2xx codes such as 204.
            if (reader.e() != 200)
            {
                throw new ConnectorException(reader.e().ToString(), "Unrecognized response from the server: " + reader.e() + ".");
            }
            IDictionary<string, object> root = new JavaScriptSerializer().DeserializeObject(text) as IDictionary<string, object>;
            object d;
            // A body without a "d" object yields no rows and no error.
            if (root == null || !root.TryGetValue("d", out d))
            {
                return;
            }
            IDictionary<string, object> data = d as IDictionary<string, object>;
            object results;
            // A "results" array gives one row per entry, and entries that are not objects are
            // skipped by Push; otherwise "d" itself is one row.
            if (data != null && data.TryGetValue("results", out results) && results is object[])
            {
                foreach (object entry in (object[])results)
                {
                    Push(entry as IDictionary<string, object>);
                }
            }
            else
            {
                Push(data);
            }
        }

        private void Push(IDictionary<string, object> entry)
        {
            if (entry == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> field in entry)
            {
                // A nested object that is neither deferred, __metadata nor BasePermissions writes
                // nothing.
                IDictionary<string, object> child = field.Value as IDictionary<string, object>;
                object value;
                if (child == null)
                {
                    // Nulls and arrays are skipped; other values use the invariant culture, so 1.5
                    // gives "1.5".
                    if (field.Value != null && !(field.Value is object[]))
                    {
                        context.SetOutputValue(field.Key, field.Value is bool ? StringHelper.ToBooleanText((bool)field.Value) : System.Convert.ToString(field.Value, CultureInfo.InvariantCulture));
                    }
                }
                else if (child.TryGetValue("__deferred", out value) && value is IDictionary<string, object>)
                {
                    // For example, a deferred RoleAssignments link is written as
                    // RoleAssignmentsDeferred, holding its uri.
                    context.SetOutputValue(field.Key + "Deferred", System.Convert.ToString(((IDictionary<string, object>)value)["uri"], CultureInfo.InvariantCulture));
                }
                else if (field.Key == "__metadata" && child.TryGetValue("type", out value))
                {
                    // The type is lower-cased, so "SP.RoleDefinition" gives "sp.roledefinition".
                    context.SetOutputValue("type", System.Convert.ToString(value, CultureInfo.InvariantCulture).ToLowerInvariant());
                }
                else if (field.Key == "BasePermissions")
                {
                    if (child.TryGetValue("Low", out value)) context.SetOutputValue("PermissionLow", System.Convert.ToString(value, CultureInfo.InvariantCulture));
                    if (child.TryGetValue("High", out value)) context.SetOutputValue("PermissionHigh", System.Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            // Every non-null entry pushes a row, even when none of its fields were written.
            context.PushOutput();
        }
    }
}

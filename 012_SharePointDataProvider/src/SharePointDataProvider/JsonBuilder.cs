using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace SharePointDataProvider
{
    /// <summary>
    /// Builds a JSON body from values put at paths ("/json/__metadata/type"): the first step
    /// "json" is the root object, the others nested objects.
    /// </summary>
    internal class JsonBuilder
    {
        private readonly Dictionary<string, object> root = new Dictionary<string, object>();

        public void q(string path, string value, object valueType)
        {
            string[] steps = path.Trim('/').Split('/');
            Dictionary<string, object> node = root;
            for (int i = 1; i < steps.Length - 1; i++)
            {
                object child;
                if (!node.TryGetValue(steps[i], out child) || !(child is Dictionary<string, object>))
                {
                    child = new Dictionary<string, object>();
                    node[steps[i]] = child;
                }
                node = (Dictionary<string, object>)child;
            }
            node[steps[steps.Length - 1]] = value;
        }

        public override string ToString()
        {
            return new JavaScriptSerializer().Serialize(root);
        }
    }
}

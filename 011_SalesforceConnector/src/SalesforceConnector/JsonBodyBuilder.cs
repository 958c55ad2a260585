using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace SalesforceConnector
{
    /// <summary>
    /// Builds a JSON body from path and value pairs: "/json/a/b[0]/c" sets c in the first item
    /// of the array b of object a.
    /// </summary>
    internal class JsonBodyBuilder
    {
        private readonly Dictionary<string, object> root = new Dictionary<string, object>();

        public void x(string path, string value, JsonToken kind)
        {
            object typed = value;
            // Boolean and Null are converted; any other kind stays a string.
            if (kind == JsonToken.Boolean) typed = StringUtil.GetBoolean(value, false);
            else if (kind == JsonToken.Null) typed = null;
            Set(path, typed);
        }

        public void Add(string path, string value, RequestDataType type)
        {
            object typed = value;
            double number;
            // A number that does not parse is kept as a string.
            if (type == RequestDataType.Number && double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number)) typed = number;
            else if (type == RequestDataType.Boolean) typed = StringUtil.GetBoolean(value, false);
            Set(path, typed);
        }

        private void Set(string path, object value)
        {
            // The first segment ("json") is skipped. Example: "/json/a/b[0]/c" = v gives
            // {"a":{"b":[{"c":v}]}}.
            string[] steps = path.Trim('/').Split('/');
            object node = root;
            for (int i = 1; i < steps.Length; i++)
            {
                Match match = Regex.Match(steps[i], @"^(.*)\[(\d+)\]$");
                bool last = i == steps.Length - 1;
                // Throws InvalidCastException if an earlier path put a value where this path needs
                // an object.
                Dictionary<string, object> map = (Dictionary<string, object>)node;
                if (match.Success)
                {
                    string name = match.Groups[1].Value;
                    int index = int.Parse(match.Groups[2].Value);
                    object existing;
                    if (!map.TryGetValue(name, out existing)) { existing = new List<object>(); map[name] = existing; }
                    List<object> list = (List<object>)existing;
                    while (list.Count <= index) list.Add(new Dictionary<string, object>());
                    // An indexed last step replaces the item at that position.
                    if (last) list[index] = value;
                    else node = list[index];
                }
                else if (last)
                {
                    // A later path with the same name overwrites the earlier value.
                    map[steps[i]] = value;
                }
                else
                {
                    object child;
                    if (!map.TryGetValue(steps[i], out child)) { child = new Dictionary<string, object>(); map[steps[i]] = child; }
                    node = child;
                }
            }
        }

        public override string ToString()
        {
            return new JavaScriptSerializer().Serialize(root);
        }
    }
}

using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Script.Serialization;

namespace SharePointDataProvider
{
    /// <summary>
    /// Writes a JSON response into the context's output item and hands it to the operation's
    /// response handler: X(json, "/json/d") takes the object at that path ("json" is the root).
    /// </summary>
    internal class ResponseWriter
    {
        private readonly RequestContext context;
        private IResponseHandler handler;

        public ResponseWriter(RequestContext context)
        {
            this.context = context;
        }

        /// <summary>Sets the handler the written item is handed to.</summary>
        public void y(IResponseHandler responseHandler)
        {
            handler = responseHandler;
        }

        public void X(string json, string path)
        {
            object node = new JavaScriptSerializer().DeserializeObject(json);
            string[] steps = path.Trim('/').Split('/');
            for (int i = 1; i < steps.Length && node is IDictionary<string, object>; i++)
            {
                object child;
                ((IDictionary<string, object>)node).TryGetValue(steps[i], out child);
                node = child;
            }
            IDictionary<string, object> fields = node as IDictionary<string, object>;
            if (fields == null)
            {
                return;
            }
            ConnectionParameters output = context.mr();
            foreach (KeyValuePair<string, object> field in fields)
            {
                if (field.Value == null || field.Value is IDictionary || field.Value is object[])
                {
                    continue;
                }
                output.SetValue(field.Key, field.Value is bool ? StringHelper.ToBooleanText((bool)field.Value) : System.Convert.ToString(field.Value, CultureInfo.InvariantCulture));
            }
            if (handler != null)
            {
                handler.ProcessResponse(context);
            }
        }
    }
}

using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The REST plumbing the _api handlers share: PrepareRequest() takes the request settings, the connection
    /// and the site's base URL from the context; w()/l()/u() send the request that the settings
    /// describe and push the rows of its response.
    /// </summary>
    internal abstract class HandlerBase
    {
        /// <summary>The request settings (url, repeatElementXPath, ...).</summary>
        protected internal ConnectionParameters requestSettings;
        /// <summary>The connection.</summary>
        protected internal ConnectionInfo siteConnection;
        /// <summary>The site's base URL, ending in "/".</summary>
        protected internal string siteUrl;
        /// <summary>The context the handler runs in.</summary>
        protected internal RequestContext handlerContext;
        protected internal bool ddp = true;
        protected internal bool ddq = true;
        protected internal bool dej = true;

        /// <summary>Prepares the handler for the request in context.</summary>
        public virtual void PrepareRequest(RequestContext context)
        {
            handlerContext = context;
            requestSettings = new ConnectionParameters();
            requestSettings.CopyFrom(context.mx());
            siteConnection = (ConnectionInfo)context.GetNamedObject("connection");
            siteUrl = siteConnection == null ? "" : siteConnection.GetSiteUrl();
        }

        /// <summary>
        /// GETs the url with the settings' connection, accepting the type given, and reads the
        /// response as XML. A status other than 200 fails as an unrecognized response.
        /// </summary>
        protected internal System.Xml.XmlDocument GetXml(string url, string accept)
        {
            HttpRequest request = new HttpRequest(requestSettings);
            request.wT(url);
            request.qj(accept);
            HttpResponseReader reader = new HttpResponseReader(request);
            string text = reader.Send("GET");
            if (reader.e() != 200)
            {
                throw new ConnectorException(reader.e().ToString(), "Unrecognized response from the server: " + reader.e() + ".");
            }
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml(text);
            return document;
        }

        /// <summary>
        /// Sends a GET to the settings' url and, when the settings name a repeat element
        /// (repeatElementXPath, "/feed/entry/"), pushes one row a repeated element, its values
        /// flattened (entry/content/properties/Title is "content_properties_Title", an attribute
        /// "link@href"). A status other than 200 fails as an unrecognized response.
        /// </summary>
        public virtual void w(RequestContext context)
        {
            HttpRequest request = new HttpRequest(requestSettings);
            request.wT(requestSettings.GetValue("url"));
            request.qj("application/atom+xml");
            if (!StringHelper.IsNullOrEmpty(requestSettings.GetValue("header:name")))
            {
                request.GetHeaders()[requestSettings.GetValue("header:name")] = requestSettings.GetValue("header:value");
            }
            HttpResponseReader reader = new HttpResponseReader(request);
            string text = reader.Send("GET");
            if (reader.e() != 200)
            {
                throw new ConnectorException(reader.e().ToString(), "Unrecognized response from the server: " + reader.e() + ".");
            }
            string repeat = requestSettings.GetValue("repeatElementXPath");
            if (StringHelper.IsNullOrEmpty(repeat))
            {
                return;
            }
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml(text);
            string[] steps = repeat.Trim('/').Split('/');
            System.Collections.Generic.List<System.Xml.XmlElement> found = new System.Collections.Generic.List<System.Xml.XmlElement>();
            Collect(document.DocumentElement, steps, 0, found);
            foreach (System.Xml.XmlElement element in found)
            {
                ConnectionParameters row = context.mr();
                row.mo("*");
                Flatten(element, "", row);
                context.PushOutput();
            }
        }

        private static void Collect(System.Xml.XmlElement element, string[] steps, int index, System.Collections.Generic.List<System.Xml.XmlElement> found)
        {
            if (element == null || element.LocalName != steps[index])
            {
                return;
            }
            if (index == steps.Length - 1)
            {
                found.Add(element);
                return;
            }
            foreach (System.Xml.XmlNode child in element.ChildNodes)
            {
                Collect(child as System.Xml.XmlElement, steps, index + 1, found);
            }
        }

        /// <summary>Sets each value under the element by its path; the first one of a path wins.</summary>
        private static void Flatten(System.Xml.XmlElement element, string path, ConnectionParameters row)
        {
            foreach (System.Xml.XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Prefix != "xmlns" && attribute.LocalName != "xmlns" && path.Length > 0 && row.GetValue(path + "@" + attribute.LocalName) == null)
                {
                    row.SetValue(path + "@" + attribute.LocalName, attribute.Value);
                }
            }
            bool leaf = true;
            foreach (System.Xml.XmlNode child in element.ChildNodes)
            {
                System.Xml.XmlElement childElement = child as System.Xml.XmlElement;
                if (childElement != null)
                {
                    leaf = false;
                    Flatten(childElement, path.Length == 0 ? childElement.LocalName : path + "_" + childElement.LocalName, row);
                }
            }
            if (leaf && path.Length > 0 && row.GetValue(path) == null)
            {
                row.SetValue(path, element.InnerText);
            }
        }

        /// <summary>The list item URL of the statement's table (its other:TableHref).</summary>
        protected internal string ItemsUrl(string table)
        {
            return CacheWriter.o(siteConnection, null, null, table, true, true).GetExtraInfo("other:TableHref");
        }

        /// <summary>The item type of the statement's table ("SP.Data.TasksListItem").</summary>
        protected internal string ItemType(string table)
        {
            return "SP.Data." + CacheWriter.o(siteConnection, null, null, table, true, true).GetExtraInfo("entity");
        }

        /// <summary>
        /// Sends a JSON request (verbose OData) and returns the response text; a status outside
        /// 2xx fails with the status as its code. A method other than POST goes as a POST with
        /// X-HTTP-Method (MERGE, DELETE), with IF-MATCH * when it changes an item.
        /// </summary>
        protected internal string SendJson(string url, string method, string body)
        {
            HttpRequest request = new HttpRequest(requestSettings);
            request.wT(url);
            request.qj("application/json;odata=verbose");
            request.O("application/json;odata=verbose");
            if (!StringHelper.IsNullOrEmpty(requestSettings.GetValue("header:name")))
            {
                request.GetHeaders()[requestSettings.GetValue("header:name")] = requestSettings.GetValue("header:value");
            }
            if (method != "POST")
            {
                request.GetHeaders()["X-HTTP-Method"] = method;
                request.GetHeaders()["IF-MATCH"] = "*";
            }
            HttpResponseReader reader = new HttpResponseReader(request);
            reader.u(body);
            string text = reader.Send("POST");
            if (reader.e() < 200 || reader.e() > 299)
            {
                throw new ConnectorException(reader.e().ToString(), "The request failed with status " + reader.e() + ": " + text);
            }
            return text;
        }

        /// <summary>The JSON body of an item: its type and the column values.</summary>
        protected internal static string ItemJson(string itemType, System.Collections.Generic.IList<string> names, System.Collections.Generic.IList<object> values)
        {
            System.Collections.Generic.Dictionary<string, object> item = new System.Collections.Generic.Dictionary<string, object>();
            System.Collections.Generic.Dictionary<string, object> metadata = new System.Collections.Generic.Dictionary<string, object>();
            metadata["type"] = itemType;
            item["__metadata"] = metadata;
            for (int i = 0; i < names.Count; i++)
            {
                item[names[i]] = values[i];
            }
            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(item);
        }

        /// <summary>The value of an expression of a statement, as JSON takes it.</summary>
        protected internal static object JsonValue(EvdeFen.Sql.SqlExpression expression)
        {
            EvdeFen.Sql.SqlValue value = expression == null ? null : expression.Evaluate();
            if (value == null || value.IsNull())
            {
                return null;
            }
            switch (value.GetValueType())
            {
                case EvdeFen.Sql.SqlValueType.BOOLEAN: return value.GetValueAsBool();
                case EvdeFen.Sql.SqlValueType.INT: return value.GetValueAsLong();
                case EvdeFen.Sql.SqlValueType.NUMBER: return value.GetValueAsDouble();
                case EvdeFen.Sql.SqlValueType.DATETIME: return value.GetValueAsDate().ToString("yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            }
            return value.GetValueAsString(null);
        }

        /// <summary>
        /// The IDs of the items the statement's WHERE clause picks: the value of "ID = n", or the
        /// IDs a search with the same WHERE clause returns.
        /// </summary>
        protected internal System.Collections.Generic.List<string> ItemIds(RequestContext context, EvdeFen.Sql.SqlParser parser)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            EvdeFen.Sql.SqlStatement statement = parser.GetStatement();
            string id = CacheWriter.gs(statement.GetCriteria(), "ID");
            if (id != null && statement.GetCriteria() is EvdeFen.Sql.SqlCriteria)
            {
                ids.Add(id);
                return ids;
            }
            EvdeFen.Sql.SqlSelectStatement select = new EvdeFen.Sql.SqlSelectStatement();
            EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = new EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>();
            columns.Add(new EvdeFen.Sql.SqlGeneralColumn("ID"));
            select.SetColumns(columns);
            select.SetTable(statement.GetTable());
            select.SetCriteria(statement.GetCriteria());
            RequestContext search = new RequestContext();
            search.SetObject("connection", siteConnection);
            search.SetObject("query", new EvdeFen.Sql.SqlParser(select));
            foreach (EvdeFen.Script.ScriptItem row in search.Query(new SelectQueryHandler(), context.mx()))
            {
                ids.Add(row.GetAttr("ID"));
            }
            return ids;
        }

        /// <summary>The type name of a column's DbType number (string, int, datetime...).</summary>
        public static string y(int dataType)
        {
            switch ((System.Data.DbType)dataType)
            {
                case System.Data.DbType.Boolean: return "bool";
                case System.Data.DbType.Int32: return "int";
                case System.Data.DbType.Int64: return "long";
                case System.Data.DbType.Double: return "double";
                case System.Data.DbType.Decimal: return "decimal";
                case System.Data.DbType.DateTime: return "datetime";
                case System.Data.DbType.Guid: return "uuid";
                case System.Data.DbType.Binary: return "binary";
            }
            return "string";
        }

        public virtual void l(RequestContext context)
        {
            w(context);
        }

        public virtual void u(RequestContext context)
        {
            w(context);
        }
    }
}

using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The REST SELECT handler's base: the date format, the page size and the rewriter that
    /// turns the WHERE clause into the request's query options.
    /// </summary>
    internal abstract class QueryHandlerBase : HandlerBase
    {
        protected internal int des;
        protected internal bool M;
        protected internal bool deq = true;
        protected internal string n;
        protected internal string del;
        protected internal QueryRewriterBase b;
        protected internal string dateFormat;

        /// <summary>
        /// Runs the SELECT of the context's query on the table's items (n, or the table's
        /// other:TableHref): the rewriter's $filter, $orderby and $top go with the request, the
        /// feed's next links are followed, and each entry is pushed with its &lt;updated&gt; as
        /// Updated and its properties under their column names (decoded, spaces removed) while
        /// the LIMIT allows.
        /// </summary>
        public override void w(RequestContext context)
        {
            SqlParser parser = (SqlParser)context.GetNamedObject("query");
            SqlQueryStatement statement = parser == null ? null : parser.GetStatement() as SqlQueryStatement;
            string href = n;
            if (StringHelper.IsNullOrEmpty(href) && statement != null)
            {
                TableInfo table = CacheWriter.o(siteConnection, null, null, statement.GetTableName(), true, true);
                href = table.GetExtraInfo("other:TableHref");
            }
            string query = "";
            // A table whose path the WHERE clause fills (deq false): its rows carry the values of
            // the columns that reflect the WHERE clause, which is checked on them, not sent.
            ColumnInfo[] reflected = deq || statement == null ? new ColumnInfo[0] : System.Array.FindAll(siteConnection.GetColumns(null, null, statement.GetTableName()), c => StringHelper.ToBoolean(c.GetExtraInfo("other:reflectvalue"), false));
            if (b != null && statement != null)
            {
                b.keepCriteria = !deq;
                b.ApplyQueryOptions(statement);
                query = b.BuildQueryString();
            }
            int limit = statement == null ? -1 : statement.GetLimit();
            int pushed = 0;
            string url = href + (query.Length == 0 ? "" : (href.Contains("?") ? "&" : "?") + query);
            while (url != null && (limit < 0 || pushed < limit))
            {
                System.Xml.XmlDocument document = GetXml(url, "application/atom+xml");
                url = null;
                foreach (System.Xml.XmlNode node in document.DocumentElement.ChildNodes)
                {
                    System.Xml.XmlElement element = node as System.Xml.XmlElement;
                    if (element == null)
                    {
                        continue;
                    }
                    if (element.LocalName == "link" && element.GetAttribute("rel") == "next")
                    {
                        url = element.GetAttribute("href");
                    }
                    if (element.LocalName != "entry" || (limit >= 0 && pushed >= limit))
                    {
                        continue;
                    }
                    ConnectionParameters row = context.mr();
                    row.mo("*");
                    System.Xml.XmlElement updated = element["updated", element.NamespaceURI];
                    if (updated != null)
                    {
                        row.SetValue("Updated", updated.InnerText);
                    }
                    foreach (System.Xml.XmlElement properties in element.GetElementsByTagName("properties", "*"))
                    {
                        foreach (System.Xml.XmlNode property in properties.ChildNodes)
                        {
                            if (property is System.Xml.XmlElement && !StringHelper.EqualsIgnoreCase(((System.Xml.XmlElement)property).GetAttribute("null", "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata"), "true"))
                            {
                                row.SetValue(StringHelper.qd(XmlNameDecoder.Decode(property.LocalName), " ", ""), property.InnerText);
                            }
                        }
                    }
                    foreach (ColumnInfo column in reflected)
                    {
                        row.SetValue(column.GetColumnName(), CacheWriter.gs(statement.GetCriteria(), column.GetColumnName()));
                    }
                    if (b == null || b.ClientMatches(row))
                    {
                        context.PushOutput();
                        pushed++;
                    }
                }
            }
        }

        /// <summary>Sets the date format of the values sent in filters.</summary>
        protected internal void F(string format)
        {
            dateFormat = format;
        }
    }
}

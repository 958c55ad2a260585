using System.Collections.Generic;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The REST INSERT handler's base (OAuthHandler): w() adds one item to the table's list a
    /// VALUES row and pushes the ID the site gave it. Not 003's class of the same name: that one
    /// handles OAuth tokens.
    /// </summary>
    internal abstract class OAuthHandlerBase : HandlerBase
    {
        public override void w(RequestContext context)
        {
            SqlParser parser = (SqlParser)context.GetNamedObject("query");
            SqlXsertStatement insert = (SqlXsertStatement)parser.GetStatement();
            string table = insert.GetTableName();
            string url = ItemsUrl(table);
            string type = ItemType(table);
            List<string> names = new List<string>();
            SqlCollection<SqlColumn> columns = insert.GetColumns();
            for (int i = 0; i < columns.Size(); i++)
            {
                names.Add(columns.Get(i).GetColumnName());
            }
            SqlCollection<SqlExpression[]> rows = insert.GetValues();
            for (int r = 0; r < rows.Size(); r++)
            {
                List<object> values = new List<object>();
                foreach (SqlExpression expression in rows.Get(r))
                {
                    values.Add(JsonValue(expression));
                }
                string response = SendJson(url, "POST", ItemJson(type, names, values));
                ResponseWriter writer = new ResponseWriter(context);
                writer.X(response, "/json/d");
                context.PushOutput();
            }
        }
    }
}

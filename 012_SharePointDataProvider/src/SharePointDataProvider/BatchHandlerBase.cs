using System.Collections.Generic;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The REST UPDATE handler's base (BatchUpdateHandler): w() merges the SET values into each
    /// item the WHERE clause picks and pushes one row an item.
    /// </summary>
    internal abstract class BatchHandlerBase : HandlerBase
    {
        public override void w(RequestContext context)
        {
            SqlParser parser = (SqlParser)context.GetNamedObject("query");
            SqlStatement update = parser.GetStatement();
            string table = update.GetTableName();
            string url = ItemsUrl(table);
            List<string> names = new List<string>();
            List<object> values = new List<object>();
            SqlCollection<SqlColumn> columns = update.GetColumns();
            for (int i = 0; i < columns.Size(); i++)
            {
                names.Add(columns.Get(i).GetColumnName());
                values.Add(JsonValue(columns.Get(i).GetValueExpr()));
            }
            string body = ItemJson(ItemType(table), names, values);
            foreach (string id in ItemIds(context, parser))
            {
                SendJson(url + "(" + id + ")", "MERGE", body);
                context.SetOutputValue("ID", id);
                context.PushOutput();
            }
        }
    }
}

using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The REST DELETE handler's base (ApiUrlHandler): l() deletes each item the WHERE clause
    /// picks and pushes one row an item.
    /// </summary>
    internal abstract class ApiHandlerBase : HandlerBase
    {
        public override void l(RequestContext context)
        {
            SqlParser parser = (SqlParser)context.GetNamedObject("query");
            string url = ItemsUrl(parser.GetStatement().GetTableName());
            foreach (string id in ItemIds(context, parser))
            {
                SendJson(url + "(" + id + ")", "DELETE", null);
                context.SetOutputValue("ID", id);
                context.PushOutput();
            }
        }
    }
}

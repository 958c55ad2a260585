using System;
using System.IO;

namespace DevOpsConnector
{
    /// <summary>
    /// Lists the REST tables: one row per table script (.rsd) in the scripts' folder, with the
    /// description and request settings (other:*) of its info block. TableName, when given, keeps that table alone.
    /// </summary>
    internal class ListTablesCommand : IOperation
    {
        public void Process(IRequestContext request)
        {
            if (!ColumnLister.RequestsTables(request))
            {
                return;
            }
            DevOpsConnection connection = (DevOpsConnection)request.GetObject("connection");
            CacheSession session = new CacheSession(connection, null);
            string wanted = request.GetString("TableName");
            bool onPremise = StringUtil.yr(connection.GetConnectionProperty("AzureDevOpsEdition"), "AzureDevOps OnPremise") && !StringUtil.QL(connection.GetConnectionProperty("URL"));
            foreach (string path in session.TableScripts())
            {
                string name = Path.GetFileNameWithoutExtension(path);
                if (!StringUtil.QL(wanted) && !string.Equals(wanted, name, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                ItemList<DataRow2> info = session.X(session.Find(path));
                request.gl("BaseCatalogName", connection.GetCatalogName());
                request.gl("BaseSchemaName", connection.GetSchemaName());
                request.gl("TableName", name);
                request.gl("Description", info.GetCount() > 0 ? info.ItemAt(0).Dz("info:description") : null);
                request.gl("TableType", "TABLE");
                // The table's request settings (other:baseUrl, other:get...) go with it; on
                // premise the server's URL takes the place of the cloud host.
                if (info.GetCount() > 0)
                {
                    foreach (string key in info.ItemAt(0).UV("other:*"))
                    {
                        request.gl(key, info.ItemAt(0).Dz(key));
                    }
                }
                if (onPremise)
                {
                    request.gl("other:baseUrl", connection.GetConnectionProperty("URL") + "/");
                }
                request.Dj();
            }
        }
    }
}

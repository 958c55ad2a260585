using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// The columns of a REST table: the fields its table script declares (read in @info mode,
    /// through the custom-columns route of ColumnMetadataHandler), with no request to the service.
    /// A name that has no table script is a view, described by ListColumnsCommand; no name
    /// describes every table and view.
    /// </summary>
    internal class TableColumnsCommand : ColumnMetadataHandler
    {
        public override void Process(IRequestContext conn)
        {
            string table = conn.GetString("TableName");
            if (StringUtil.QL(table))
            {
                // Without a table, the columns of every table and view, each as its own request gives them.
                foreach (TableInfo info in ((DevOpsConnection)conn.GetObject("connection")).QueryTablesAndViews(null, null, null, true).X())
                {
                    DataRow2 input = conn.CreateRow();
                    StringUtil.CopyValues(conn.DU(), input, false);
                    input.SetValue("TableName", info.GetTableName());
                    conn.Invoke(new TableColumnsCommand(), input);
                }
                return;
            }
            CacheEntry script = StringUtil.QL(table) ? null : new CacheSession((DevOpsConnection)conn.GetObject("connection"), null).k(table + ".rsd");
            if (script == null)
            {
                Request = conn;
                conn.InvokeWithResults(new ListColumnsCommand(), conn.DU(), this);
                return;
            }
            Initialize(conn);
            TableName = System.IO.Path.GetFileNameWithoutExtension(script.W);
            Execute();
        }

        public override void Execute()
        {
            Prepare();
            BuildColumnsJson();
            GetApiVersion();
        }

        public override void Prepare()
        {
        }

        public override ObjectDictionary CreateColumnCollection()
        {
            ObjectDictionary scripts = new ObjectDictionary();
            scripts.G(TableName.ToLower(), TableName + ".rsd");
            return scripts;
        }

        /// <summary>
        /// A required column (ProjectId, RepositoryId) also says so under "required", the name
        /// the statements read it by (IsColumnRequired, ServiceQuery).
        /// </summary>
        public override ColumnMetadata PopulateColumn(DataRow2 c, ColumnMetadata o)
        {
            base.PopulateColumn(c, o);
            if (o.n)
            {
                o.y("required", "true");
            }
            return o;
        }

        /// <summary>
        /// A row of the view's columns (as ListColumnsCommand pushes it) is pushed on.
        /// </summary>
        public override void Dispatch(DataRow2 row)
        {
            Request.Dj();
        }
    }
}

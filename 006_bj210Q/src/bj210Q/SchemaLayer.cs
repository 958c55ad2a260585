using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace bj210Q {
    /// <summary>
    /// The schema layer: the tables and views (LISTTABLES, LISTVIEWS) and a table's columns
    /// (LISTCOLUMNS), run through the operations below and kept once read.
    /// </summary>
    class SchemaLayer : DataAccessLayer {
        private TableInfo[] tables;
        private TableInfo[] views;
        private readonly LookupMap<string, ColumnInfo[]> columns = new LookupMap<string, ColumnInfo[]>();

        public SchemaLayer(IDataConnection connection, IDataAccess inner) : base(connection, inner) { }

        private OperationLayer Operations {
            get {
                IDataAccess layer = Inner;
                while (!(layer is OperationLayer)) {
                    layer = layer.GetNext();
                }
                return (OperationLayer)layer;
            }
        }

        /// <summary>A statement on a table that is neither a table nor a view of the lists is refused (rows go into a temporary table by INSERT).</summary>
        public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior) {
            SqlParser parser = statement.GetQuery().GetQuery();
            string table = parser.GetStatement().GetTableName();
            bool temp = parser.GetStatementType() == StatementType.INSERT && table != null && table.EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase);
            if (parser.GetStatementType() != StatementType.EXEC && table != null && !temp && GetTables(null, null, table, null).Length == 0) {
                throw new Eq("500", "The table '" + table + "' does not exist.");
            }
            return base.ExecuteQuery(statement, parameters, behavior);
        }

        /// <summary>The tables and views of the types asked for (TABLE, VIEW; every one without types), or the one named.</summary>
        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) {
            var result = new List<TableInfo>();
            if (types == null || Array.Exists(types, t => Vo.ao(t, "TABLE"))) {
                result.AddRange(tables ?? (tables = List("LISTTABLES", "TABLE")));
            }
            if (types == null || Array.Exists(types, t => Vo.ao(t, "VIEW"))) {
                result.AddRange(views ?? (views = List("LISTVIEWS", "VIEW")));
            }
            return table == null ? result.ToArray() : result.FindAll(t => Vo.ao(t.GetTableName(), table)).ToArray();
        }

        private TableInfo[] List(string operation, string type) {
            var list = new List<TableInfo>();
            foreach (var row in Operations.Run(operation, null, null).Rows) {
                list.Add(new TableInfo(Connection.GetCatalogName(), Connection.GetSchemaName(), row.GetValue("TableName"), type, null, row.GetValue("Description"), false, Extras(row)));
            }
            return list.ToArray();
        }

        /// <summary>The columns of the table, or of every table and view without one.</summary>
        public override ColumnInfo[] GetColumns(string catalog, string schema, string table) {
            if (table == null) {
                var all = new List<ColumnInfo>();
                foreach (var each in GetTables(catalog, schema, null, null)) {
                    all.AddRange(GetColumns(catalog, schema, each.GetTableName()));
                }
                return all.ToArray();
            }
            ColumnInfo[] known = columns.Get(table);
            if (known == null) {
                var list = new List<ColumnInfo>();
                foreach (var row in Operations.Run("LISTCOLUMNS", table, null).Rows) {
                    list.Add(new ColumnInfo(list.Count, Connection.GetCatalogName(), Connection.GetSchemaName(), table, row.GetValue("ColumnName"), OperationHelpers.TypeCode(row.GetValue("DataType")), 0, 0, 0, 0, false, false, false, true,
                        Vo.ToBool(row.GetValue("ReadOnly"), false), Vo.ToBool(row.GetValue("key"), false), false, row.GetValue("desc"), null, Extras(row)));
                }
                known = list.ToArray();
                columns.Put(table, known);
            }
            return known;
        }

        /// <summary>The "other:" values of a row, as name, value pairs.</summary>
        private static List<string> Extras(ValueRow row) {
            var extras = new List<string>();
            var names = row.GetNames();
            var values = row.GetValues();
            for (int i = 0; i < names.Count; i++) {
                if (names[i].StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
                    extras.Add(names[i]);
                    extras.Add(values[i]);
                }
            }
            return extras;
        }
    }
}

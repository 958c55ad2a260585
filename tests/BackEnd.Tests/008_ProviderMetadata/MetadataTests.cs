using System.Linq;
using EvdeFen.Sql;
using ProviderMetadata;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// Tables, views, columns, indexes, keys and procedures, read from information_schema
    /// by the data access behind the engine connection.
    /// </summary>
    public class MetadataTests : IClassFixture<MariaDbFixture>
    {
        public MetadataTests()
        {
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + ";"
                + " DROP VIEW IF EXISTS meta_view; DROP TABLE IF EXISTS meta_child; DROP TABLE IF EXISTS meta_parent; DROP PROCEDURE IF EXISTS meta_proc;"
                + " CREATE TABLE meta_parent (id INT PRIMARY KEY, code VARCHAR(10) NOT NULL, UNIQUE KEY ux_code (code)) ENGINE=InnoDB;"
                + " CREATE TABLE meta_child (id INT PRIMARY KEY, parent_id INT, CONSTRAINT fk_parent FOREIGN KEY (parent_id) REFERENCES meta_parent (id)) ENGINE=InnoDB;"
                + " CREATE VIEW meta_view AS SELECT id, code FROM meta_parent;"
                + " CREATE PROCEDURE meta_proc(IN a INT, OUT b INT) SET b = a * 2;");
        }

        [Fact]
        public void ReadsTablesViewsColumnsIndexesKeysAndProcedures()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                string db = MariaDbFixture.Database;
                IDataAccess dataAccess = session.GetDataAccess();
                Assert.Contains(db, dataAccess.GetCatalogs().Select(c => c.GetCatalogName()));
                Assert.Contains("meta_parent", session.GetTables(db, null, null).Select(t => t.GetTableName()));
                Assert.Contains("meta_view", session.GetViews(db, null, null).Select(t => t.GetTableName()));
                ColumnInfo[] columns = session.GetColumns(db, null, "meta_parent");
                Assert.Equal(new[] { "id", "code" }, columns.Select(c => c.GetColumnName()).ToArray());
                Assert.True(columns[0].GetIsKey());
                // The engine's type codes (DbType values): INT is Int32 (11), VARCHAR String (16).
                Assert.Equal(new[] { 11, 16 }, columns.Select(c => c.GetDataType()).ToArray());
                Assert.Contains("ux_code", dataAccess.GetIndexes(db, null, "meta_parent").Select(i => i.GetIndexName()));
                Assert.Equal("id", dataAccess.GetPrimaryKeys(db, null, "meta_parent").Single().GetColumnName());
                Assert.Contains("fk_parent", dataAccess.GetForeignKeys(db, null, "meta_child", 0).Select(f => f.GetFkName()));
                Assert.Contains("meta_proc", session.GetProcedures(db, null, null).Select(p => p.GetProcedureName()));
                Assert.Equal(new[] { "a:11", "b:11" }, session.GetProcedureParameters(db, null, "meta_proc").Select(p => p.GetParameterName() + ":" + p.GetDataType()).ToArray());
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// A key of two columns gives one row per column, each with its place in the key.
        /// </summary>
        [Fact]
        public void CompositePrimaryKeyGivesOneRowPerColumn()
        {
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; DROP TABLE IF EXISTS meta_pair;"
                + " CREATE TABLE meta_pair (a INT, b INT, c INT, PRIMARY KEY (b, a)) ENGINE=InnoDB;");
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                PrimaryKeyInfo[] keys = session.GetDataAccess().GetPrimaryKeys(MariaDbFixture.Database, null, "meta_pair");
                Assert.Equal(new[] { "a:2", "b:1" }, keys.Select(k => k.GetColumnName() + ":" + k.GetKeySeq()).ToArray());
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void SystemTablesFilterByTheQuerysCriteria()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                MetadataDataAccess access = new MetadataDataAccess(session);
                QueryParameterCollection parameters = new QueryParameterCollection();
                parameters.Add(new QueryParameter("@db", MariaDbFixture.Database));
                parameters.Add(new QueryParameter("@t", "meta_parent"));

                PrimaryKeysMetadata keys = new PrimaryKeysMetadata();
                keys.EnsureInitialized();
                SqlQueryStatement keyQuery = SqlParser.Parse("SELECT * FROM sys_primarykeys WHERE CatalogName = @db AND TableName = @t").GetSelect();
                Assert.Equal(new[] { "id" }, keys.GetRows(access, keyQuery, parameters).Select(r => r.BB("ColumnName")).ToArray());

                ColumnsMetadata columns = new ColumnsMetadata();
                columns.EnsureInitialized();
                SqlQueryStatement like = SqlParser.Parse("SELECT * FROM sys_tablecolumns WHERE CatalogName = @db AND TableName = @t AND ColumnName LIKE 'co%'").GetSelect();
                ConnectionSettings code = columns.GetRows(access, like, parameters).Single();
                Assert.Equal("code", code.BB("ColumnName"));
                Assert.Equal("False", code.BB("IsNullable"));
                SqlQueryStatement inSet = SqlParser.Parse("SELECT * FROM sys_tablecolumns WHERE CatalogName = @db AND TableName = @t AND ColumnName IN ('ID', 'nothing')").GetSelect();
                Assert.Equal(new[] { "id" }, columns.GetRows(access, inSet, parameters).Select(r => r.BB("ColumnName")).ToArray());
                SqlQueryStatement keysOnly = SqlParser.Parse("SELECT * FROM sys_tablecolumns WHERE CatalogName = @db AND TableName = @t AND IsKey = 'true'").GetSelect();
                Assert.Equal(new[] { "id" }, columns.GetRows(access, keysOnly, parameters).Select(r => r.BB("ColumnName")).ToArray());
                // sys_keycolumns filters the foreign key rows by ColumnName as it does the key rows.
                KeyColumnsMetadata keyColumns = new KeyColumnsMetadata();
                keyColumns.EnsureInitialized();
                SqlQueryStatement keyColumn = SqlParser.Parse("SELECT * FROM sys_keycolumns WHERE CatalogName = @db AND TableName = 'meta_child' AND ColumnName = 'id'").GetSelect();
                Assert.Equal(new[] { "id" }, keyColumns.GetRows(access, keyColumn, parameters).Select(r => r.BB("ColumnName")).ToArray());
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void GetSchemaCollectionsAsTables()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                SchemaCollections collections = new SchemaCollections(session);
                string db = MariaDbFixture.Database;
                Assert.Contains("Columns", collections.GetSchema(SchemaCollections.N, null).Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]));
                System.Data.DataTable columns = collections.GetSchema("Columns", new[] { db, null, "meta_child" });
                Assert.Equal(new[] { "id", "parent_id" }, columns.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["COLUMN_NAME"]).ToArray());
                System.Data.DataTable keys = collections.GetSchema("ForeignKeys", new[] { db, null, "meta_child" });
                Assert.Equal("meta_parent", keys.Rows[0]["PK_TABLE_NAME"]);

                // Without a table or procedure named, a collection lists every table's (or
                // procedure's) rows in the database; with one named, only its own.
                string[] allColumns = Rows(collections.GetSchema("Columns", new[] { db }), "TABLE_NAME", "COLUMN_NAME");
                Assert.Contains("meta_parent.code", allColumns);
                Assert.Contains("meta_child.parent_id", allColumns);
                string[] allIndexes = Rows(collections.GetSchema("Indexes", new[] { db, null, null }), "TABLE_NAME", "INDEX_NAME");
                Assert.Contains("meta_parent.ux_code", allIndexes);
                Assert.Contains("meta_child.PRIMARY", allIndexes);
                Assert.Equal(new[] { "meta_parent.PRIMARY", "meta_parent.ux_code" }, Rows(collections.GetSchema("Indexes", new[] { db, null, "meta_parent" }), "TABLE_NAME", "INDEX_NAME"));
                string[] allKeys = Rows(collections.GetSchema("PrimaryKeys", new[] { db }), "TABLE_NAME", "COLUMN_NAME");
                Assert.Contains("meta_parent.id", allKeys);
                Assert.Contains("meta_child.id", allKeys);
                Assert.Equal(new[] { "meta_child.id" }, Rows(collections.GetSchema("PrimaryKeys", new[] { db, null, "meta_child" }), "TABLE_NAME", "COLUMN_NAME"));
                string[] allParameters = Rows(collections.GetSchema("ProcedureParameters", new[] { db }), "SPECIFIC_NAME", "PARAMETER_NAME");
                Assert.Contains("meta_proc.a", allParameters);
                Assert.Contains("meta_proc.b", allParameters);
                Assert.Equal(new[] { "meta_proc.a", "meta_proc.b" }, Rows(collections.GetSchema("ProcedureParameters", new[] { db, null, "meta_proc" }), "SPECIFIC_NAME", "PARAMETER_NAME"));
                Assert.Throws<System.ArgumentException>(() => collections.GetSchema("NoSuchCollection", null));
            }
            finally
            {
                session.Close();
            }
        }

        [Fact]
        public void ProcedureParametersGiveTheDeclaredScale()
        {
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; DROP PROCEDURE IF EXISTS meta_amounts;"
                + " CREATE PROCEDURE meta_amounts(IN nm VARCHAR(20), IN amt DECIMAL(8,3)) SELECT nm, amt;");
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                System.Data.DataTable parameters = new SchemaCollections(session).GetSchema("ProcedureParameters", new[] { MariaDbFixture.Database, null, "meta_amounts" });
                Assert.Equal(new[] { "nm.0", "amt.3" }, Rows(parameters, "PARAMETER_NAME", "NUMERIC_SCALE"));
            }
            finally
            {
                session.Close();
            }
        }

        private static string[] Rows(System.Data.DataTable table, string owner, string name)
        {
            return table.Rows.Cast<System.Data.DataRow>().Select(r => r[owner] + "." + r[name]).ToArray();
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The innermost layer of the data-access chain, on the connection itself.</summary>
    internal sealed class ConnectionAccess : DataAccessBase
    {
        public ConnectionAccess(IDataConnection connection, IDataAccess next) : base(connection, next) { }

        public override CatalogInfo[] GetCatalogs() { return Connection.GetCatalogs(); }

        public override SchemaInfo[] GetSchemas(string catalog) { return Connection.GetSchemas(catalog); }

        /// <summary>
        /// The types filter is dropped, so every table type is listed.
        /// </summary>
        public override TableInfo[] GetTables(string catalog, string schema, string table, string[] types) { return Connection.GetTables(catalog, schema, table); }

        public override ColumnInfo[] GetColumns(string catalog, string schema, string table) { return Connection.GetColumns(catalog, schema, table); }

        public override SpInfo[] GetProcedures(string catalog, string schema, string procedure) { return Connection.GetProcedures(catalog, schema, procedure); }

        public override SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure) { return Connection.GetProcedureParameters(catalog, schema, procedure); }

        /// <summary>
        /// Keys, foreign keys and indexes are always empty at this layer.
        /// </summary>
        public override PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table) { return new PrimaryKeyInfo[0]; }

        public override ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType) { return new ForeignKeyInfo[0]; }

        public override IndexInfo[] GetIndexes(string catalog, string schema, string table) { return new IndexInfo[0]; }

        /// <summary>
        /// The test is a full table listing. Any failure of that listing is the test's failure.
        /// </summary>
        public override void TestConnection() { Connection.GetTables(null, null, null); }

        /// <summary>
        /// Connect, Disconnect and Reset do nothing here.
        /// </summary>
        public override void Connect() { }

        public override void Disconnect() { }

        public override void Reset() { }

        /// <summary>
        /// Auto-commit is always reported, and setting it or the isolation level has no effect.
        /// </summary>
        public override bool GetAutoCommit() { return true; }

        public override void SetAutoCommit(bool commitOption) { }

        public override int GetIsolationLevel() { return 0; }

        public override void SetIsolationLevel(int level) { }
    }
}

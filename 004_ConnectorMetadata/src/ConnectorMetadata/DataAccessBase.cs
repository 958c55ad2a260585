using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// One layer of the data-access chain ProviderRegistry.CreateDataAccess builds: it holds the
    /// connection and hands on to the next layer.
    /// </summary>
    internal abstract class DataAccessBase : IDataAccess
    {
        /// <summary>
        /// This is kept for the layers that derive from this class; the base class itself never
        /// reads it.
        /// </summary>
        protected readonly IDataConnection Connection;
        private readonly IDataAccess next;

        /// <summary>
        /// next may be null only for a layer that overrides every call made to it. Any call it
        /// leaves to the base then throws NotSupportedException.
        /// </summary>
        protected DataAccessBase(IDataConnection connection, IDataAccess next)
        {
            Connection = connection;
            this.next = next;
        }

        public IDataAccess GetNext()
        {
            return next;
        }

        /// <summary>The next layer; a layer that does not answer a call hands it on.</summary>
        private IDataAccess Inner()
        {
            // This is checked on each call rather than in the constructor, so a chain may end in
            // null.
            if (next == null)
            {
                throw new NotSupportedException("No layer of the data-access chain answers this call.");
            }
            return next;
        }

        /// <summary>
        /// Every member here only forwards to the next layer. A layer overrides just the calls it
        /// answers, and an override that skips the base call ends the chain there.
        /// </summary>
        public virtual int GetIsolationLevel()
        {
            return Inner().GetIsolationLevel();
        }

        public virtual bool GetAutoCommit()
        {
            return Inner().GetAutoCommit();
        }

        public virtual CatalogInfo[] GetCatalogs()
        {
            return Inner().GetCatalogs();
        }

        public virtual SchemaInfo[] GetSchemas(string catalog)
        {
            return Inner().GetSchemas(catalog);
        }

        public virtual TableInfo[] GetTables(string catalog, string schema, string table, string[] types)
        {
            return Inner().GetTables(catalog, schema, table, types);
        }

        public virtual ColumnInfo[] GetColumns(string catalog, string schema, string table)
        {
            return Inner().GetColumns(catalog, schema, table);
        }

        public virtual PrimaryKeyInfo[] GetPrimaryKeys(string catalog, string schema, string table)
        {
            return Inner().GetPrimaryKeys(catalog, schema, table);
        }

        public virtual ForeignKeyInfo[] GetForeignKeys(string catalog, string schema, string table, int keyType)
        {
            return Inner().GetForeignKeys(catalog, schema, table, keyType);
        }

        public virtual IndexInfo[] GetIndexes(string catalog, string schema, string table)
        {
            return Inner().GetIndexes(catalog, schema, table);
        }

        public virtual SpInfo[] GetProcedures(string catalog, string schema, string procedure)
        {
            return Inner().GetProcedures(catalog, schema, procedure);
        }

        public virtual SpParameterInfo[] GetProcedureParameters(string catalog, string schema, string procedure)
        {
            return Inner().GetProcedureParameters(catalog, schema, procedure);
        }

        public virtual IDataStatement CreateStatement(SQLQuery query)
        {
            return Inner().CreateStatement(query);
        }

        public virtual PreparedResult PrepareQuery(IDataStatement statement)
        {
            return Inner().PrepareQuery(statement);
        }

        public virtual IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection commandParameters, int behavior)
        {
            return Inner().ExecuteQuery(statement, commandParameters, behavior);
        }

        /// <summary>
        /// Control calls such as Connect, Disconnect and Reset are forwarded the same way. A layer
        /// that acts on one must still call the base member if lower layers need it too.
        /// </summary>
        public virtual void TestConnection()
        {
            Inner().TestConnection();
        }

        public virtual void Connect()
        {
            Inner().Connect();
        }

        public virtual void Disconnect()
        {
            Inner().Disconnect();
        }

        public virtual void Reset()
        {
            Inner().Reset();
        }

        public virtual void SetAutoCommit(bool commitOption)
        {
            Inner().SetAutoCommit(commitOption);
        }

        public virtual void BeginTransaction()
        {
            Inner().BeginTransaction();
        }

        public virtual void CommitTransaction()
        {
            Inner().CommitTransaction();
        }

        public virtual void RollbackTransaction()
        {
            Inner().RollbackTransaction();
        }

        public virtual void SetIsolationLevel(int level)
        {
            Inner().SetIsolationLevel(level);
        }

        public virtual void CancelQuery(IDataStatement statement)
        {
            Inner().CancelQuery(statement);
        }

    }
}

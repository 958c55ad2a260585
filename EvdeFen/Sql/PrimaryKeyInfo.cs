using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A primary-key row for one column of one table. Extra info is kept in the given list and read
    /// back by name.
    /// </summary>
    public class PrimaryKeyInfo : IExtraInfo
    {
        private readonly int keySeq;
        private readonly string keyName;
        private readonly string catalogName;
        private readonly string schemaName;
        private readonly string tableName;
        private readonly string columnName;
        private readonly IList<string> extras;

        public PrimaryKeyInfo(int keySeq, string keyName, string catalogName, string schemaName, string tableName, string columnName, IList<string> extras)
        {
            this.keySeq = keySeq;
            this.keyName = keyName;
            this.catalogName = catalogName;
            this.schemaName = schemaName;
            this.tableName = tableName;
            this.columnName = columnName;
            // The list is stored as given, not copied.
            this.extras = extras;
        }

        public int GetKeySeq() { return keySeq; }
        public string GetKeyName() { return keyName; }
        public string GetCatalogName() { return catalogName; }
        public string GetSchemaName() { return schemaName; }
        public string GetTableName() { return tableName; }
        public string GetColumnName() { return columnName; }

        public string GetExtraInfo(string infoName)
        {
            return ExtraInfo.Get(extras, infoName);
        }

        public string[] ListExtraInfoNames()
        {
            return ExtraInfo.Names(extras);
        }
    }
}

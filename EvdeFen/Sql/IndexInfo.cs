using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// One column of an index.
    /// </summary>
    public class IndexInfo : IExtraInfo
    {
        private readonly string catalogName;
        private readonly string schemaName;
        private readonly string tableName;
        private readonly string indexName;
        private readonly string columnName;
        private readonly bool isUnique;
        private readonly bool isPrimary;
        private readonly int type;
        private readonly string sortOrder;
        private readonly int ordinal;
        private readonly IList<string> extras;

        public IndexInfo(string catalogName, string schemaName, string tableName, string indexName, string columnName, bool isUnique, bool isPrimary, int type, string sortOrder, int ordinal, IList<string> extras)
        {
            this.catalogName = catalogName;
            this.schemaName = schemaName;
            this.tableName = tableName;
            this.indexName = indexName;
            this.columnName = columnName;
            this.isUnique = isUnique;
            this.isPrimary = isPrimary;
            this.type = type;
            this.sortOrder = sortOrder;
            this.ordinal = ordinal;
            // The list is stored as given, not copied, so later changes the caller makes to it
            // show through GetExtraInfo.
            this.extras = extras;
        }

        /// <summary>
        /// Only the extra info is taken from source; every name, flag, type, order and ordinal
        /// comes from the arguments, even where source holds other values.
        /// </summary>
        public static IndexInfo CreateFrom(IndexInfo source, string catalogName, string schemaName, string tableName, string indexName, string columnName, bool isUnique, bool isPrimary, int type, string sortOrder, int ordinal)
        {
            return new IndexInfo(catalogName, schemaName, tableName, indexName, columnName, isUnique, isPrimary, type, sortOrder, ordinal, InfoUtilities.CloneExtraInfo(source));
        }

        public string GetCatalogName() { return catalogName; }
        public string GetSchemaName() { return schemaName; }
        public string GetTableName() { return tableName; }
        public string GetIndexName() { return indexName; }
        public string GetColumnName() { return columnName; }
        public bool GetIsUnique() { return isUnique; }
        public bool GetIsprimary() { return isPrimary; }
        /// <summary>
        /// This hides object.GetType for IndexInfo-typed references. Cast to object to get the
        /// runtime Type instead of this int.
        /// </summary>
        public int GetType() { return type; }
        public string GetSortOrder() { return sortOrder; }
        public int GetOrdinal() { return ordinal; }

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

using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// A table or view: its names, type (TABLE, VIEW...), properties, remark, hidden flag and
    /// extra name/value pairs.
    /// </summary>
    public class TableInfo : IExtraInfo
    {
        private readonly string catalogName;
        private readonly string schemaName;
        private readonly string tableName;
        private readonly string tableType;
        private readonly string properties;
        private readonly string remark;
        private readonly bool isHidden;
        private readonly IList<string> extras;

        /// <summary>
        /// Defaults: type TABLE, no properties or remark, not hidden, and extras null.
        /// </summary>
        public TableInfo(string tableName)
            : this(null, null, tableName, "TABLE", null, null, false, null)
        {
        }

        public TableInfo(string catalogName, string schemaName, string tableName)
            : this(catalogName, schemaName, tableName, "TABLE", null, null, false, null)
        {
        }

        public TableInfo(string catalogName, string schemaName, string tableName, string tableType, string properties, string remark, bool isHidden, IList<string> extras)
        {
            this.catalogName = catalogName;
            this.schemaName = schemaName;
            this.tableName = tableName;
            this.tableType = tableType;
            this.properties = properties;
            this.remark = remark;
            this.isHidden = isHidden;
            // The list is kept as given, not copied. GetExtraInfos hands out the same reference,
            // which may be null.
            this.extras = extras;
        }

        /// <summary>
        /// A copy of the record under other names, keeping its extra pairs.
        /// </summary>
        public static TableInfo CreateFrom(TableInfo source, string catalogName, string schemaName, string tableName, string tableType, string properties, string remark, bool isHidden)
        {
            // Only the extras come from source; every other field comes from the arguments.
            return new TableInfo(catalogName, schemaName, tableName, tableType, properties, remark, isHidden, InfoUtilities.CloneExtraInfo(source));
        }

        public string GetCatalogName()
        {
            return catalogName;
        }

        public string GetSchemaName()
        {
            return schemaName;
        }

        public string GetTableName()
        {
            return tableName;
        }

        public string GetTableType()
        {
            return tableType;
        }

        public string GetProperties()
        {
            return properties;
        }

        public string GetRemark()
        {
            return remark;
        }

        public string GetDescription()
        {
            // The description is the remark.
            return remark;
        }

        public bool GetIsHidden()
        {
            return isHidden;
        }

        public string GetExtraInfo(string infoName)
        {
            return ExtraInfo.Get(extras, infoName);
        }

        public string[] ListExtraInfoNames()
        {
            return ExtraInfo.Names(extras);
        }

        public IList<string> GetExtraInfos()
        {
            return extras;
        }

        /// <summary>
        /// The extra info of a table, null when the table is null.
        /// </summary>
        public static string GetExtraInfo(TableInfo table, string infoName)
        {
            return table == null ? null : table.GetExtraInfo(infoName);
        }
    }
}

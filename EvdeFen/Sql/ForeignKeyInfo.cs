using System.Collections.Generic;

namespace EvdeFen.Sql
{
    /// <summary>
    /// One column pair of a foreign key: the referenced (pk) column and the referencing (fk)
    /// column, the key names and the update rule.
    /// </summary>
    public class ForeignKeyInfo : IExtraInfo
    {
        private readonly int keySeq;
        private readonly string pkCatalogName;
        private readonly string pkSchemaName;
        private readonly string pkTableName;
        private readonly string pkColumnName;
        private readonly string fkCatalogName;
        private readonly string fkSchemaName;
        private readonly string fkTableName;
        private readonly string fkColumnName;
        private readonly string pkName;
        private readonly string fkName;
        /// <summary>
        /// Held as a plain number; this class gives its values no meaning.
        /// </summary>
        private readonly int updateRule;
        private readonly IList<string> extras;

        /// <summary>
        /// Every field is read-only after construction. The extras list is kept as passed, not
        /// copied, so later changes to it show through GetExtraInfo.
        /// </summary>
        public ForeignKeyInfo(int keySeq, string pkCatalogName, string pkSchemaName, string pkTableName, string pkColumnName, string fkCatalogName, string fkSchemaName, string fkTableName, string fkColumnName, string pkName, string fkName, int updateRule, IList<string> extras)
        {
            this.keySeq = keySeq;
            this.pkCatalogName = pkCatalogName;
            this.pkSchemaName = pkSchemaName;
            this.pkTableName = pkTableName;
            this.pkColumnName = pkColumnName;
            this.fkCatalogName = fkCatalogName;
            this.fkSchemaName = fkSchemaName;
            this.fkTableName = fkTableName;
            this.fkColumnName = fkColumnName;
            this.pkName = pkName;
            this.fkName = fkName;
            this.updateRule = updateRule;
            this.extras = extras;
        }

        public int GetKeySeq() { return keySeq; }
        public string GetPkCatalogName() { return pkCatalogName; }
        public string GetPkSchemaName() { return pkSchemaName; }
        public string GetPkTableName() { return pkTableName; }
        public string GetPkColumnName() { return pkColumnName; }
        public string GetFkCatalogName() { return fkCatalogName; }
        public string GetFkSchemaName() { return fkSchemaName; }
        public string GetFkTableName() { return fkTableName; }
        public string GetFkColumnName() { return fkColumnName; }
        public string GetPkName() { return pkName; }
        public string GetFkName() { return fkName; }
        public int GetUpdateRule() { return updateRule; }

        /// <summary>
        /// A null extras list gives null here and an empty array from ListExtraInfoNames.
        /// </summary>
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

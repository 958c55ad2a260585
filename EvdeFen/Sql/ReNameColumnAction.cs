namespace EvdeFen.Sql
{
    /// <summary>
    /// ALTER TABLE ... RENAME [COLUMN] old TO new.
    /// </summary>
    public sealed class ReNameColumnAction : AlterTableAction
    {
        private readonly SqlColumn srcColumn;
        private readonly SqlColumn nameToColumn;

        /// <summary>
        /// The action kind is fixed. The first column is the one renamed, and the second holds its
        /// new name.
        /// </summary>
        public ReNameColumnAction(SqlColumn srcColumn, SqlColumn nameToColumn)
            : base(SqlAlterOptions.RENAME_COLUMN)
        {
            this.srcColumn = srcColumn;
            this.nameToColumn = nameToColumn;
        }

        public SqlColumn GetSrcColumn()
        {
            return srcColumn;
        }

        public SqlColumn GetNameToColumn()
        {
            return nameToColumn;
        }
    }
}

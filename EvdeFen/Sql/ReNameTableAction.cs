namespace EvdeFen.Sql
{
    /// <summary>
    /// ALTER TABLE ... RENAME TO name.
    /// </summary>
    public sealed class ReNameTableAction : AlterTableAction
    {
        private readonly SqlTable nameToTable;

        /// <summary>
        /// The action kind is fixed. Only the new name is held here.
        /// </summary>
        public ReNameTableAction(SqlTable nameToTable)
            : base(SqlAlterOptions.RENAME_TABLE)
        {
            this.nameToTable = nameToTable;
        }

        public SqlTable GetNameToTable()
        {
            return nameToTable;
        }
    }
}

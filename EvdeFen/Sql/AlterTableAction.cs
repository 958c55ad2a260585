namespace EvdeFen.Sql
{
    /// <summary>
    /// An ALTER TABLE action: its option, the column definitions it works on, and the
    /// IF NOT EXISTS / COLUMN keyword / IF EXISTS flags written with it.
    /// </summary>
    public class AlterTableAction : AlterAction
    {
        private readonly SqlAlterOptions alterOption;
        /// <summary>
        /// This is the only field that can change after construction. The collection passed in is
        /// kept, not copied, and the getter returns that same instance, so edits through either
        /// show in both.
        /// </summary>
        private SqlCollection<SqlColumnDefinition> columnDefinitions;
        private readonly bool hasIfNotExistsForColumn;
        private readonly bool hasColumnKeyword;
        private readonly bool hasIfExistsForColumn;

        /// <summary>
        /// Starts with an empty definition list and all three keyword flags false.
        /// </summary>
        public AlterTableAction(SqlAlterOptions alterOption)
            : this(alterOption, new SqlCollection<SqlColumnDefinition>(), false, false, false)
        {
        }

        public AlterTableAction(SqlAlterOptions alterOption, SqlCollection<SqlColumnDefinition> columnDefinitions, bool hasIfNotExistsForColumn, bool hasColumnKeyword, bool hasIfExistsForColumn)
        {
            this.alterOption = alterOption;
            this.columnDefinitions = columnDefinitions;
            this.hasIfNotExistsForColumn = hasIfNotExistsForColumn;
            this.hasColumnKeyword = hasColumnKeyword;
            this.hasIfExistsForColumn = hasIfExistsForColumn;
        }

        public SqlAlterOptions GetAlterOption()
        {
            return alterOption;
        }

        public SqlCollection<SqlColumnDefinition> GetColumnDefinitions()
        {
            return columnDefinitions;
        }

        /// <summary>
        /// Replaces the list only; the keyword flags stay as they were given at construction.
        /// </summary>
        public void SetColumnDefinitions(SqlCollection<SqlColumnDefinition> definitions)
        {
            columnDefinitions = definitions;
        }

        public bool HasIfNotExistsForColumn()
        {
            return hasIfNotExistsForColumn;
        }

        public bool HasColumnKeyword()
        {
            return hasColumnKeyword;
        }

        public bool HasIfExistsForColumn()
        {
            return hasIfExistsForColumn;
        }
    }
}

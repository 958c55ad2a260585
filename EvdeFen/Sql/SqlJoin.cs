namespace EvdeFen.Sql
{
    /// <summary>
    /// The join from one FROM item to the next: type, joined table and ON condition.
    /// </summary>
    public class SqlJoin : ISqlCloneable
    {
        /// <summary>
        /// Every field is readonly. To change a join, the modifier builds a new SqlJoin with the
        /// same type, EACH and OUTER flags.
        /// </summary>
        private readonly JoinType joinType;
        private readonly SqlTable table;
        private readonly SqlConditionNode condition;
        private readonly bool isEach;
        private readonly bool hasOuter;

        public SqlJoin(JoinType joinType, SqlTable table, SqlConditionNode condition)
            : this(joinType, table, condition, false, false)
        {
        }

        public SqlJoin(JoinType joinType, SqlTable table, SqlConditionNode condition, bool isEach, bool hasOuter)
        {
            this.joinType = joinType;
            this.table = table;
            this.condition = condition;
            this.isEach = isEach;
            this.hasOuter = hasOuter;
        }

        public JoinType GetJoinType()
        {
            return joinType;
        }

        public SqlTable GetTable()
        {
            return table;
        }

        public SqlConditionNode GetCondition()
        {
            return condition;
        }

        public bool IsEach()
        {
            return isEach;
        }

        /// <summary>
        /// True when the OUTER keyword was written.
        /// </summary>
        public bool HasOuter()
        {
            return hasOuter;
        }

        public string GetTableName()
        {
            return table.GetName();
        }

        public object Clone()
        {
            // The condition may be null and is cloned only when set. The table is cloned without a
            // check, so it must be set.
            return new SqlJoin(joinType, (SqlTable)table.Clone(), condition == null ? null : (SqlConditionNode)condition.Clone(), isEach, hasOuter);
        }
    }
}

/*
 * Decides whether a parsed SQL SELECT can run on the DevOps source in full, only in part, or not
 * at all, and returns that verdict as an evaluation result. SetConnection must come first: it
 * reads the connection's feature flags into boolean fields that every later check consults.
 * CanExecute then, under a lock on the instance, resets the per-query state (current query, result
 * and tracked subqueries) and walks the statement. It restricts the shared result whenever a
 * column, table, join, clause or criterion goes beyond those flags. Subqueries the source cannot
 * handle are collected and attached to a partial result.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal class QueryEvaluator : EvdeFen.Sql.IQueryEvaluation
    {
        public virtual IQueryEvaluationResult CanExecute(SQLQuery query)
        {
            // The lock is needed because result, subQueries and CurrentQuery are instance fields
            // that each evaluation resets and fills; two concurrent calls would otherwise mix
            // their verdicts.
            lock (this)
            {
                // For a DevOps connection, the columns from GetApiCallColumns are applied to the
                // query before evaluation; any other connection has its query evaluated as given.
                DevOpsConnection devOpsConnection = Connection as DevOpsConnection;
                if (devOpsConnection != null)
                {
                    return Evaluate(ColumnLister.ApplyColumns(query, devOpsConnection.GetApiCallColumns()));
                }
                return Evaluate(query);
            }
        }
        public virtual IQueryEvaluationResult CanExecuteCUD(SQLQuery query)
        {
            // Insert, update and delete are not evaluated at all: every call gets a None result.
            return new QueryEvaluationResult(ResultInfo.None);
        }
        public virtual void SetConnection(IDataConnection connection)
        {
            Connection = connection;
            // Capabilities are read only here, so option changes on the connection take effect
            // only after SetConnection is called again.
            LoadCapabilities();
        }
        public IDataConnection GetConnection()
        {
            return Connection;
        }
        /// <summary>
        /// Writes into the result field prepared by Evaluate rather than a fresh object, so
        /// recursive calls for union branches add their restrictions to the same verdict.
        /// </summary>
        protected internal virtual IQueryEvaluationResult EvaluateStatement(SqlQueryStatement statement)
        {
            SqlSelectUnionStatement union = statement as SqlSelectUnionStatement;
            if (union != null)
            {
                // A union is marked None, but both sides are still walked recursively so their
                // columns, criteria and subqueries are checked against the same result.
                result.Restrict(ResultInfo.None);
                EvaluateStatement(union.GetLeft());
                EvaluateStatement(union.GetRight());
            }
            else if (statement is SqlSelectIntoStatement)
            {
                // A SELECT INTO is marked None, though its columns and clauses are still walked
                // below.
                result.Restrict(ResultInfo.None);
            }
            // There is no break here, unlike the join loop, so IsColumnSupported runs on every
            // selected column.
            foreach (SqlColumn column in statement.GetColumns())
            {
                if (!IsColumnSupported(column))
                {
                    result.Restrict(ResultInfo.Partial);
                }
            }
            // A plain SELECT may list several FROM tables, each checked; other statement kinds
            // supply one table through GetTable, and a null table counts as supported.
            SqlSelectStatement select = statement as SqlSelectStatement;
            if (select != null)
            {
                foreach (SqlTable table in select.GetTables())
                {
                    if (!IsTableSupported(table))
                    {
                        result.Restrict(ResultInfo.Partial);
                    }
                }
            }
            else if (!IsTableSupported(statement.GetTable()))
            {
                result.Restrict(ResultInfo.Partial);
            }
            SqlCollection<SqlJoin> joins = statement.GetJoins();
            if (joins != null)
            {
                foreach (SqlJoin join in joins)
                {
                    if (!IsJoinSupported(join))
                    {
                        result.Restrict(ResultInfo.Partial);
                        // One unsupported join is enough for Partial, so the remaining joins are
                        // skipped.
                        break;
                    }
                }
            }
            if (select != null)
            {
                SqlCollection<SqlTable> tables = select.GetTables();
                // Several FROM tables without a JOIN keyword act as comma joins: FROM a, b has two
                // tables and becomes Partial unless comma joins are allowed.
                if (tables != null && tables.Size() > 1 && !CommaJoinsAllowed)
                {
                    result.Restrict(ResultInfo.Partial);
                }
            }
            if (statement.GetCriteria() != null)
            {
                // In Partial criteria mode any WHERE clause makes the result Partial, but
                // IsCriteriaSupported is still called, with its return ignored, so unsupported
                // subquery operands inside the clause get recorded by TrackSubQuery.
                if (StringUtil.EqualsIgnoreCase(PartialCriteria, CriteriaCapability))
                {
                    result.Restrict(ResultInfo.Partial);
                    IsCriteriaSupported(statement.GetCriteria());
                }
                else if (!IsCriteriaSupported(statement.GetCriteria()))
                {
                    result.Restrict(ResultInfo.Partial);
                }
            }
            if (statement.GetGroupBy() != null)
            {
                foreach (SqlExpression groupBy in statement.GetGroupBy())
                {
                    if (!IsGroupBySupported(groupBy))
                    {
                        result.Restrict(ResultInfo.Partial);
                    }
                }
            }
            // IsHavingSupported accepts a null HAVING clause, so only a clause that is present can
            // restrict.
            if (select != null && !IsHavingSupported(select.GetHavingClause()))
            {
                result.Restrict(ResultInfo.Partial);
            }
            if (statement.GetOrderBy() != null)
            {
                foreach (SqlOrderSpec order in statement.GetOrderBy())
                {
                    if (!IsOrderSupported(order))
                    {
                        result.Restrict(ResultInfo.Partial);
                    }
                }
            }
            if (statement.GetLimitExpr() != null && !IsLimitSupported(statement.GetLimitExpr()))
            {
                result.Restrict(ResultInfo.Partial);
            }
            SqlExpression offset = statement.GetOffsetExpr();
            if (offset != null)
            {
                int offsetValue = 0;
                // Only an offset that evaluates to a constant is inspected; otherwise offsetValue
                // stays 0 and the offset never restricts the result.
                if (offset.IsEvaluatable())
                {
                    SqlValue value = offset.Evaluate();
                    try
                    {
                        // If the conversion throws, the exception is swallowed and offsetValue
                        // keeps 0.
                        offsetValue = value.GetValueAsInt(-1);
                    }
                    catch (System.Exception)
                    {
                    }
                }
                // Only a positive offset matters: with OffsetAllowed false, OFFSET 0 leaves the
                // result alone while OFFSET 10 makes it Partial.
                if (offsetValue > 0 && !IsOffsetSupported(offset))
                {
                    result.Restrict(ResultInfo.Partial);
                }
            }
            // Tracked subqueries are attached only to a Partial result, so results of any other
            // kind carry none.
            if (result.GetResultInfo() == ResultInfo.Partial)
            {
                result.SetSubQueries(this.subQueries);
            }
            result.SetProperties(resultProperties);
            return result;
        }
        protected internal virtual bool IsJoinSupported(SqlJoin join)
        {
            // Each join type maps to its flag from LoadCapabilities; an unrecognized type is
            // unsupported.
            switch (join.GetJoinType())
            {
                case JoinType.LEFT:
                    return LeftJoinsAllowed;
                case JoinType.RIGHT:
                    return RightJoinsAllowed;
                case JoinType.FULL:
                    return FullJoinsAllowed;
                case JoinType.INNER:
                    return InnerJoinsAllowed;
                case JoinType.CROSS:
                    return CrossJoinsAllowed;
                case JoinType.NATURAL:
                    return NaturalJoinsAllowed;
                case JoinType.COMMA:
                    return CommaJoinsAllowed;
                default:
                    return false;
            }
        }
        protected internal virtual bool IsColumnSupported(SqlColumn column)
        {
            SqlFormulaColumn formula = column as SqlFormulaColumn;
            if (formula != null)
            {
                string name = column.GetColumnName();
                // Names are compared case-insensitively, so count and COUNT_BIG both depend on
                // CountAllowed.
                if (!CountAllowed && (StringUtil.EqualsIgnoreCase("COUNT", name) || StringUtil.EqualsIgnoreCase("COUNT_BIG", name)))
                {
                    return false;
                }
                if (!AvgAllowed && StringUtil.EqualsIgnoreCase("AVG", name))
                {
                    return false;
                }
                if (!MaxAllowed && StringUtil.EqualsIgnoreCase("MAX", name))
                {
                    return false;
                }
                if (!MinAllowed && StringUtil.EqualsIgnoreCase("MIN", name))
                {
                    return false;
                }
                if (!SumAllowed && StringUtil.EqualsIgnoreCase("SUM", name))
                {
                    return false;
                }
                if (!this.CountDistinctAllowed && StringUtil.EqualsIgnoreCase("COUNT_DISTINCT", name))
                {
                    return false;
                }
                if (!StdevAllowed && StringUtil.EqualsIgnoreCase("STDEV", name))
                {
                    return false;
                }
                if (!StdevpAllowed && StringUtil.EqualsIgnoreCase("STDEVP", name))
                {
                    return false;
                }
                if (!VarAllowed && StringUtil.EqualsIgnoreCase("VAR", name))
                {
                    return false;
                }
                if (!this.VarpAllowed && StringUtil.EqualsIgnoreCase("VARP", name))
                {
                    return false;
                }
                // After the name checks, the formula must resolve through the connection's
                // function resolver. A lookup that throws or finds nothing, or a function derived
                // from AggregateFunctionBase, makes the column unsupported. Without a connection
                // or resolver this step is skipped.
                if (Connection != null)
                {
                    IFunctionResolver resolver = Connection.GetFunctionResolver(CurrentQuery.GetQuery().GetStatement());
                    if (resolver != null)
                    {
                        IFunction function;
                        try
                        {
                            function = resolver.Lookup(column.GetColumnName(), 2, null);
                        }
                        catch (System.Exception)
                        {
                            function = null;
                        }
                        if (function == null || function is AggregateFunctionBase)
                        {
                            return false;
                        }
                    }
                }
                // Nested formula arguments are checked recursively, so SUM(ABS(x)) needs both SUM
                // and ABS to pass; arguments that are not formulas are not checked here.
                foreach (SqlExpression parameter in formula.GetParameters())
                {
                    SqlFormulaColumn nested = parameter as SqlFormulaColumn;
                    if (nested != null && !IsColumnSupported(nested))
                    {
                        return false;
                    }
                }
                return true;
            }
            // A subquery in the select list depends only on the subqueries flag and, unlike a
            // subquery operand in criteria, is not tracked.
            if (column is SqlSubQueryColumn)
            {
                return SubQueriesAllowed;
            }
            if (column is SqlGeneralColumn)
            {
                return true;
            }
            // Constant columns pass only when the connection's SourceResolvesConstantColumns
            // option is on, which defaults to false.
            if (column is SqlConstantColumn)
            {
                return ((DevOpsConnection)Connection).GetBoolOption(DbOptions.SourceResolvesConstantColumns, false);
            }
            // Any other column kind is unsupported.
            return false;
        }
        protected internal virtual bool IsTableSupported(SqlTable table)
        {
            // A missing table does not restrict the result.
            if (table == null)
            {
                return true;
            }
            // Derived tables, table-valued functions, CROSS APPLY and tables that
            // SqlUtilities.IsNoTable flags keep the query from being handled whole by the source.
            if (table.IsNestedQueryTable() || table.IsFunctionValueTable() || table.HasCrossApply() || SqlUtilities.IsNoTable(table.GetName()))
            {
                return false;
            }
            return true;
        }
        protected internal virtual bool IsCriteriaSupported(SqlExpression expression)
        {
            SqlCondition condition = expression as SqlCondition;
            if (condition != null)
            {
                // Both sides are evaluated before combining, with no short-circuit, so subqueries
                // on the right are still tracked when the left side fails.
                bool leftSupported = this.IsCriteriaSupported(condition.GetLeft());
                bool rightSupported = this.IsCriteriaSupported(condition.GetRight());
                return leftSupported && rightSupported;
            }
            SqlConditionNot negation = expression as SqlConditionNot;
            if (negation != null)
            {
                return this.IsCriteriaSupported(negation.GetCondition());
            }
            if (expression is SqlConditionExists)
            {
                return SubQueriesAllowed;
            }
            SqlConditionInSelect inSelect = expression as SqlConditionInSelect;
            if (inSelect != null)
            {
                // An IN subquery whose own table is a derived table is rejected even when
                // subqueries are allowed.
                if (inSelect.GetRightQuery().GetTable().IsNestedQueryTable())
                {
                    return false;
                }
                return SubQueriesAllowed;
            }
            SqlCriteria criteria = expression as SqlCriteria;
            // Comparisons are examined operand by operand only in NoFormula mode or when
            // subqueries are unsupported; otherwise any comparison is accepted. Example: in Full
            // mode with SubQueriesAllowed true, a = b passes without a or b being looked at.
            if (criteria != null && (StringUtil.EqualsIgnoreCase(NoFormulaCriteria, CriteriaCapability) || !SubQueriesAllowed))
            {
                bool leftSupported = IsExpressionSupported(criteria.GetLeft());
                bool rightSupported = IsExpressionSupported(criteria.GetRight());
                return leftSupported && rightSupported;
            }
            return true;
        }
        protected internal virtual bool IsExpressionSupported(SqlExpression expression)
        {
            SqlFormulaColumn formula = expression as SqlFormulaColumn;
            // Formula operands are inspected only in NoFormula mode; in any other mode a formula
            // operand is accepted here.
            if (formula != null && StringUtil.EqualsIgnoreCase(NoFormulaCriteria, CriteriaCapability))
            {
                if (Connection != null)
                {
                    IFunctionResolver resolver = Connection.GetFunctionResolver(CurrentQuery.GetQuery().GetStatement());
                    if (resolver != null)
                    {
                        IFunction function = null;
                        try
                        {
                            function = resolver.Lookup(formula.GetColumnName(), 2, null);
                        }
                        catch (System.Exception)
                        {
                            function = null;
                        }
                        // This applies the same resolver rule as IsColumnSupported: no function, a
                        // failed lookup or an aggregate rejects the operand.
                        if (function == null || function is AggregateFunctionBase)
                        {
                            return false;
                        }
                    }
                }
                foreach (SqlExpression parameter in formula.GetParameters())
                {
                    // Each argument must pass both the criteria and the expression check, so a
                    // subquery or unresolvable function anywhere in the argument tree fails the
                    // whole formula.
                    if (!this.IsCriteriaSupported(parameter) || !this.IsExpressionSupported(parameter))
                    {
                        return false;
                    }
                }
                return true;
            }
            if (expression is SqlSubQueryExpression)
            {
                // An unsupported subquery operand is recorded so that it is attached to the
                // Partial result.
                if (!SubQueriesAllowed)
                {
                    this.TrackSubQuery(expression);
                }
                return SubQueriesAllowed;
            }
            return true;
        }
        protected internal virtual bool IsHavingSupported(SqlConditionNode having)
        {
            if (having == null)
            {
                return true;
            }
            // With HAVING support off, any HAVING clause fails regardless of its content.
            if (!HavingAllowed)
            {
                return false;
            }
            return this.IsCriteriaSupported(having);
        }
        /// <summary>
        /// The ORDER BY, GROUP BY, LIMIT and OFFSET checks depend only on their flags, never on the
        /// clause contents.
        /// </summary>
        protected internal virtual bool IsOrderSupported(SqlOrderSpec order)
        {
            return OrderByAllowed;
        }
        protected internal virtual bool IsGroupBySupported(SqlExpression groupBy)
        {
            return GroupByAllowed;
        }
        protected internal virtual bool IsLimitSupported(SqlExpression limit)
        {
            return LimitAllowed;
        }
        protected internal virtual bool IsOffsetSupported(SqlExpression offset)
        {
            return OffsetAllowed;
        }
        protected internal virtual bool HasCapability(string capability)
        {
            // Without a DevOps connection every capability is off, so LoadCapabilities leaves all
            // flags false.
            DevOpsConnection devOpsConnection = Connection as DevOpsConnection;
            if (devOpsConnection != null)
            {
                return devOpsConnection.IsFeatureEnabled(capability);
            }
            return false;
        }
        protected internal virtual string[] GetDefaultCapabilities()
        {
            return ConnectionSettings2.GetComparisonOperators();
        }
        protected internal void TrackSubQuery(object subQuery)
        {
            // The list is created on first use and reset to null by Evaluate; the same expression
            // can be added more than once.
            if (this.subQueries == null)
            {
                this.subQueries = new ItemList<object>();
            }
            this.subQueries.Add(subQuery);
        }
        protected internal IQueryEvaluationResult GetResult(ResultInfo info)
        {
            // Creates a Complete result when none exists, then applies info to the same object
            // that EvaluateStatement fills.
            if (result == null)
            {
                result = new QueryEvaluationResult(ResultInfo.Complete);
            }
            result.Restrict(info);
            return result;
        }
        private IQueryEvaluationResult Evaluate(SQLQuery query)
        {
            // Resets the per-query state before any walk; IsColumnSupported and
            // IsExpressionSupported read CurrentQuery to get the statement for the function
            // resolver.
            CurrentQuery = query;
            result = new QueryEvaluationResult(ResultInfo.Complete);
            this.subQueries = null;
            // Only command type 1 is inspected. A missing statement yields None, and any other
            // command type or a statement without a SELECT is reported Complete without checks.
            if (query.GetCommandType() == 1)
            {
                SqlParser parser = query.GetQuery();
                if (parser.GetStatement() == null)
                {
                    return new QueryEvaluationResult(ResultInfo.None);
                }
                if (parser.GetSelect() != null)
                {
                    return EvaluateStatement(parser.GetSelect());
                }
            }
            return new QueryEvaluationResult(ResultInfo.Complete);
        }
        private void LoadCapabilities()
        {
            // The aggs flag switches on every aggregate except COUNT_DISTINCT, which needs its own
            // countdistinct flag.
            bool aggregates = HasCapability("aggs");
            CountAllowed = aggregates || HasCapability("count");
            AvgAllowed = aggregates || HasCapability("avg");
            MaxAllowed = aggregates || HasCapability("max");
            MinAllowed = aggregates || HasCapability("min");
            SumAllowed = aggregates || HasCapability("sum");
            this.CountDistinctAllowed = HasCapability("countdistinct");
            StdevAllowed = aggregates || HasCapability("stdev");
            StdevpAllowed = aggregates || HasCapability("stdevp");
            VarAllowed = aggregates || HasCapability("var");
            this.VarpAllowed = aggregates || HasCapability("varp");
            // joins enables every join kind; outerjoins enables only LEFT and RIGHT, so FULL still
            // needs joins or fulljoins.
            bool joins = HasCapability("joins");
            bool outerJoins = HasCapability("outerjoins");
            LeftJoinsAllowed = joins || outerJoins || HasCapability("leftjoins");
            RightJoinsAllowed = joins || outerJoins || HasCapability("rightjoins");
            FullJoinsAllowed = joins || HasCapability("fulljoins");
            InnerJoinsAllowed = joins || HasCapability("innerjoins");
            CrossJoinsAllowed = joins || HasCapability("crossjoins");
            NaturalJoinsAllowed = joins || HasCapability("natualjoins");
            CommaJoinsAllowed = joins || HasCapability("commajoins");
            SubQueriesAllowed = HasCapability("subqueries");
            HavingAllowed = HasCapability("having");
            OrderByAllowed = HasCapability("orderby");
            GroupByAllowed = HasCapability("groupby");
            LimitAllowed = HasCapability("limit");
            OffsetAllowed = HasCapability("offset");
            // The criteria mode comes from the connection's option, or from the shared settings
            // when there is no DevOps connection, and defaults to Partial either way.
            DevOpsConnection devOpsConnection = Connection as DevOpsConnection;
            if (devOpsConnection != null)
            {
                CriteriaCapability = devOpsConnection.GetStringOptionOrDefault(DbOptions.SQLCapabilityCriteria, PartialCriteria);
            }
            else
            {
                CriteriaCapability = AzureDevOpsSettings.sharedOptions.GetConfigAsString(DbOptions.SQLCapabilityCriteria, PartialCriteria);
            }
        }
        protected bool CountAllowed;
        protected bool AvgAllowed;
        protected bool MaxAllowed;
        protected bool MinAllowed;
        protected bool SumAllowed;
        protected bool CountDistinctAllowed;
        protected bool StdevAllowed;
        protected bool StdevpAllowed;
        protected bool VarAllowed;
        protected bool VarpAllowed;
        protected bool LeftJoinsAllowed;
        protected bool RightJoinsAllowed;
        protected bool FullJoinsAllowed;
        protected bool InnerJoinsAllowed;
        protected bool CrossJoinsAllowed;
        protected bool NaturalJoinsAllowed;
        protected bool CommaJoinsAllowed;
        protected bool SubQueriesAllowed;
        protected bool HavingAllowed;
        protected bool OrderByAllowed;
        protected bool GroupByAllowed;
        protected bool LimitAllowed;
        protected bool OffsetAllowed;
        /// <summary>
        /// Values for CriteriaCapability: Partial makes any WHERE clause Partial, NoFormula
        /// inspects formula operands, and any other value such as Full relies on the per-condition
        /// checks alone.
        /// </summary>
        public static string FullCriteria = "Full";
        public static string PartialCriteria = "Partial";
        public static string NoFormulaCriteria = "NoFormula";
        protected string CriteriaCapability;
        protected EvdeFen.Sql.IDataConnection Connection;
        protected EvdeFen.Sql.SQLQuery CurrentQuery;
        /// <summary>
        /// Shared by Evaluate, EvaluateStatement and GetResult, and replaced by a new Complete
        /// result at the start of each evaluation.
        /// </summary>
        private QueryEvaluationResult result;
        private ItemList<object> subQueries;
        private CacheDictionary<object, object> resultProperties;
    }
}

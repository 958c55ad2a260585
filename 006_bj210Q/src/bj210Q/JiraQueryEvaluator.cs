using EvdeFen.Sql;
using EvdeFen.Sql.VirtualTable;



namespace bj210Q
{
    internal class JiraQueryEvaluator : EvdeFen.Sql.VirtualTable.QueryEvaluatorBase
    {

        /// <summary>
        /// Creates Builder, so it must run before anything uses Builder. The flag is set when the table's extra
        /// info marks it as search or issues, and missing values count as false.
        /// </summary>
        public override void CreateBuilder()
        {
            Builder = new JqlQueryBuilder();
            EvdeFen.Sql.TableInfo tableInfo = OperationHelpers.GetListedTable(Connection, null, null, Query.GetQuery().GetStatement().GetTableName(), true, false);
            bool isSearch = EvdeFen.Sql.SqlStrings.ToBool(tableInfo.GetExtraInfo("other:IsSearch"), false);
            ((JqlQueryBuilder)Builder).Lb(isSearch || EvdeFen.Sql.SqlStrings.ToBool(tableInfo.GetExtraInfo("other:IsIssues"), false));
        }


        protected internal override bool CanServerRun(EvdeFen.Sql.SqlExpression sqlExpressionNode)
        {
            // When HandleCriteriaClientSide is true, no condition is pushed to the server and all
            // filtering is done locally. A EvdeFenException while reading the property falls back
            // to the base decision.
            try
            {
                bool handleCriteriaClientSide = SqlStrings.ToBool(Connection.GetConnectionProperty("HandleCriteriaClientSide"), false);
                if (handleCriteriaClientSide == true)
                {
                    return false;
                }
            }
            catch (EvdeFenException)
            {
                // Do nothing
            }
            return base.CanServerRun(sqlExpressionNode);
        }


        public override EvdeFen.Sql.IQueryEvaluationResult CanExecuteCUD(EvdeFen.Sql.SQLQuery rv)
        {
            Query = rv;
            EvdeFen.Sql.SqlStatement sqlStatementNode = Query.GetQuery().GetStatement();
            Columns = OperationHelpers.GetListedColumns(Connection, sqlStatementNode.GetTableName());
            CreateBuilder();
            Builder.SetColumns(OperationHelpers.GetListedColumns(Connection, sqlStatementNode.GetTableName()));
            Builder.SetStatementType(Query.GetQuery().GetStatementType());
            Builder.SetTable(sqlStatementNode.GetTableName());
            Builder.SetStatement(sqlStatementNode);
            EvdeFen.Sql.SqlConditionNode condition = sqlStatementNode.GetCriteria();
            // Complete only when there is a WHERE condition that CanServerRun accepts. A missing or rejected
            // condition gives None.
            return condition != null && CanServerRun(condition) ? (EvdeFen.Sql.IQueryEvaluationResult)(new QueryEvaluationResult(EvdeFen.Sql.ResultInfo.Complete)) : (EvdeFen.Sql.IQueryEvaluationResult)(new QueryEvaluationResult(EvdeFen.Sql.ResultInfo.None));
        }
    }
}

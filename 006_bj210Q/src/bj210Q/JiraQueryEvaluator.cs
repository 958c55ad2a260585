using EvdeFen.Sql;
using EvdeFen.Sql.VirtualTable;



namespace bj210Q
{
    internal class JiraQueryEvaluator : EvdeFen.Sql.VirtualTable.QueryEvaluatorBase
    {

        /// <summary>
        /// Creates v, so it must run before anything uses v. The flag is set when the table's extra
        /// info marks it as search or issues, and missing values count as false.
        /// </summary>
        public override void BG()
        {
            v = new JqlQueryBuilder();
            EvdeFen.Sql.TableInfo tableInfo = OperationHelpers.GetListedTable(bdv, null, null, bdw.GetQuery().GetStatement().GetTableName(), true, false);
            bool isSearch = EvdeFen.Sql.SqlStrings.ToBool(tableInfo.GetExtraInfo("other:IsSearch"), false);
            ((JqlQueryBuilder)v).Lb(isSearch || EvdeFen.Sql.SqlStrings.ToBool(tableInfo.GetExtraInfo("other:IsIssues"), false));
        }


        protected internal override bool eH(EvdeFen.Sql.SqlExpression sqlExpressionNode)
        {
            // When HandleCriteriaClientSide is true, no condition is pushed to the server and all
            // filtering is done locally. A EvdeFenException while reading the property falls back
            // to the base decision.
            try
            {
                bool handleCriteriaClientSide = SqlStrings.ToBool(bdv.GetConnectionProperty("HandleCriteriaClientSide"), false);
                if (handleCriteriaClientSide == true)
                {
                    return false;
                }
            }
            catch (EvdeFenException)
            {
                // Do nothing
            }
            return base.eH(sqlExpressionNode);
        }


        public override EvdeFen.Sql.IQueryEvaluationResult CanExecuteCUD(EvdeFen.Sql.SQLQuery rv)
        {
            bdw = rv;
            EvdeFen.Sql.SqlStatement sqlStatementNode = bdw.GetQuery().GetStatement();
            D = OperationHelpers.GetListedColumns(bdv, sqlStatementNode.GetTableName());
            BG();
            v.K(OperationHelpers.GetListedColumns(bdv, sqlStatementNode.GetTableName()));
            v.pp(bdw.GetQuery().GetStatementType());
            v.ph(sqlStatementNode.GetTableName());
            v.t(sqlStatementNode);
            EvdeFen.Sql.SqlConditionNode condition = sqlStatementNode.GetCriteria();
            // Complete only when there is a WHERE condition that eH accepts. A missing or rejected
            // condition gives None.
            return condition != null && eH(condition) ? (EvdeFen.Sql.IQueryEvaluationResult)(new QueryEvaluationResult(EvdeFen.Sql.ResultInfo.Complete)) : (EvdeFen.Sql.IQueryEvaluationResult)(new QueryEvaluationResult(EvdeFen.Sql.ResultInfo.None));
        }
    }
}

/*
 * A SQL visitor that decides, clause by clause, whether a SoqlBuilder can produce each part of a
 * query and reports the parts it cannot. Evaluate prepares the shared state that the Visit
 * overrides read: the statement, a new builder, the OrderItemsRest flag, view mode and whether
 * server-side aggregation is allowed. It then defers to the base Evaluate. Each Visit override
 * returns true when the builder handled its clause and false otherwise, and WHERE and HAVING
 * results are computed on the first call and cached in fields. For the OrderItemsRest table every
 * override returns false except WHERE, which accepts only AND-chains of un-negated OrderId
 * equalities.
 */
using System;

namespace SalesforceConnector
{
    internal class ReportFilterRewriter : SqlVisitorBase
    {
        /// <summary>
        /// Set in a finally block so the WHERE clause is built at most once; later calls return
        /// whereResult.
        /// </summary>
        private bool whereVisited; //in c#, initalized to default

        /// <summary>
        /// Set before the HAVING clause is built, so even a failed attempt is not retried.
        /// </summary>
        private bool havingVisited; //in c#, initalized to default

        /// <summary>
        /// Guards the one-time metadata fetch on the aggregate path; the order path keeps its own
        /// flag.
        /// </summary>
        private bool aggregateDescribeSet; //in c#, initalized to default

        private bool orderDescribeSet; //in c#, initalized to default

        private bool whereResult; //in c#, initalized to default

        private bool havingResult; //in c#, initalized to default

        /// <summary>
        /// Set by VisitJoin; together with hasJoin it drives IsFullyResolved.
        /// </summary>
        private bool joinResult; //in c#, initalized to default

        /// <summary>
        /// True when the builder reports an inner or left join once the select list has been
        /// produced.
        /// </summary>
        private bool hasJoin; //in c#, initalized to default

        private bool aggregateCompoundFields; //in c#, initalized to default

        /// <summary>
        /// Starts true; Evaluate replaces it with CanAggregateOnServer unless an ApiException is
        /// raised before that call, in which case the previous value stays.
        /// </summary>
        private bool serverAggregationAllowed = true;

        /// <summary>
        /// Recreated on every Evaluate call, so state from an earlier query is not carried into the
        /// next one.
        /// </summary>
        private SoqlBuilder builder;

        private EvdeFen.Sql.SqlQueryStatement statement;

        /// <summary>
        /// True when the table name equals OrderItemsRest, ignoring case; it switches every
        /// override to the restricted path.
        /// </summary>
        private bool isOrderItemsRest; //in c#, initalized to default

        /// <summary>
        /// Formula columns are accepted only if the table has no column named ReportFilter and
        /// AppendAggregateFormula does not throw; subquery columns are rejected; anything else gets
        /// the base decision. An ApiException gives false.
        /// </summary>
        protected internal override System.Boolean VisitColumn(EvdeFen.Sql.SqlColumn column)
        {
            EvdeFen.Sql.ColumnInfo[] columns;
            SalesforceConnector.TextBuilder formula;
            if (!this.isOrderItemsRest)
            {
                try
                {
                    if (column is EvdeFen.Sql.SqlFormulaColumn)
                    {
                        // Any column named ReportFilter, matched without regard to case, rejects
                        // the formula column outright.
                        columns = SalesforceConnector.ConnectionStringParser2.j(bzh, statement.GetTableName());
                        {
                            EvdeFen.Sql.ColumnInfo[] columnArray = columns;
                            int index = 0;
                            for (; index < columnArray.Length; index++)
                            {
                                EvdeFen.Sql.ColumnInfo info = columnArray[index];
                                if (SalesforceConnector.StringUtil.EqualsIgnoreCase(info.GetColumnName(), "ReportFilter"))
                                {
                                    return false;
                                }
                            }
                        }
                        // AppendAggregateFormula acts as a check here: an ApiException it raises
                        // is caught below and rejects the column.
                        formula = new SalesforceConnector.TextBuilder();
                        builder.AppendAggregateFormula(statement, (EvdeFen.Sql.SqlFormulaColumn)(column), formula, true);
                    }
                    else
                    {
                        if (column is EvdeFen.Sql.SqlSubQueryColumn)
                        {
                            return false;
                        }
                    }
                    return base.VisitColumn(column);
                }
                catch (SalesforceConnector.ApiException)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Produces the select list through the builder, and rejects the join when that list is
        /// "*". Otherwise it reports skipped join criteria and builds the select clause. joinResult
        /// records the outcome for IsFullyResolved.
        /// </summary>
        protected internal override System.Boolean VisitJoin(EvdeFen.Sql.SqlJoin join)
        {
            SalesforceConnector.FunctionRegistry functions;
            string selectList;
            object item;
            System.Boolean result;
            if (this.isOrderItemsRest)
            {
                return false;
            }
            try
            {
                // StripCustomSuffix is read with false as the fallback passed to GetBoolean.
                builder.SetFullNames(SalesforceConnector.StringUtil.GetBoolean(bzh.GetConnectionProperty("StripCustomSuffix"), false));
                functions = (SalesforceConnector.FunctionRegistry)(bzh.GetFunctionResolver(null));
                selectList = builder.p(functions, statement);
                // Read only after the select list has been produced.
                hasJoin = builder.HasInnerJoin() || builder.HasLeftJoin();
                builder.HasRequiredJoin();
                // A "*" select list clears joinResult and returns false before any criteria are
                // reported.
                if (selectList.Equals("*"))
                {
                    joinResult = false;
                    return false;
                }
                // Parts of the join condition found in the builder's skipped list are reported
                // with the Join rank.
                this.ReportSkipped(join.GetCondition(), EvdeFen.Sql.OperationRank.Join);
                {
                    // Skipped entries that are SqlJoin objects are also passed to p with Partial
                    // and to the base H with the Join rank.
                    SalesforceConnector.GenericEnumerator<System.Object> skipped = builder.GetSkippedCriteria().o();
                    try
                    {
                        while (skipped.MoveNext())
                        {
                            item = skipped.Current;
                            if (item is EvdeFen.Sql.SqlJoin)
                            {
                                p(EvdeFen.Sql.ResultInfo.Partial);
                                base.H(item, EvdeFen.Sql.OperationRank.Join);
                            }
                        }
                    }
                    finally
                    {
                        if (skipped != null)
                        {
                            ((System.IDisposable)(skipped)).Dispose();
                        }
                    }
                }
                // The select clause is built only after all skipped items have been reported.
                builder.BuildSelectClause();
                joinResult = true;
                result = joinResult;
                return result;
            }
            catch (SalesforceConnector.ApiException)
            {
                // An ApiException clears joinResult, so IsFullyResolved treats the join as not
                // handled.
                return this.joinResult = false;
            }
        }

        /// <summary>
        /// Renders one ORDER BY item into a scratch builder; true only when orderBy's x() is
        /// positive afterwards.
        /// </summary>
        protected internal override System.Boolean VisitOrderSpec(EvdeFen.Sql.SqlOrderSpec orderSpec)
        {
            SalesforceConnector.TextBuilder orderBy;
            SalesforceConnector.TableMetadata metadata;
            if (this.isOrderItemsRest)
            {
                return false;
            }
            orderBy = new SalesforceConnector.TextBuilder();
            try
            {
                // Table metadata is fetched and handed to the builder once per visitor on the
                // order path.
                if (!orderDescribeSet)
                {
                    metadata = SalesforceConnector.ConnectionStringParser2.Z(bzh, statement.GetTableName());
                    builder.SetObjectDescribe(metadata);
                    orderDescribeSet = true;
                }
                builder.AppendOrderSpec(orderSpec, orderBy, statement.GetTableName());
            }
            catch (System.Exception)
            {

            }
            // Exceptions are swallowed above, so the decision rests only on what AppendOrderSpec
            // managed to write before any failure.
            return (orderBy.x() > 0);
        }

        /// <summary>
        /// Tries to render one GROUP BY item when both serverAggregationAllowed and the
        /// ServerSideAggregation property (fallback true) permit it. If that is refused or an
        /// ApiException occurs, the expression is reported as skipped with the Grouping rank.
        /// </summary>
        protected internal override System.Boolean VisitAggregateExpression(EvdeFen.Sql.SqlExpression expression)
        {
            System.Boolean handled;
            System.Boolean result;
            SalesforceConnector.TableMetadata metadata;
            SalesforceConnector.TextBuilder groupBy;
            EvdeFen.Sql.IFunctionResolver resolver;
            if (this.isOrderItemsRest)
            {
                return false;
            }
            handled = false;
            try
            {
                // When CanAggregateOnServer returned false, this block is skipped and every
                // grouping item ends up reported as skipped.
                if (serverAggregationAllowed && SalesforceConnector.StringUtil.GetBoolean(bzh.GetConnectionProperty("ServerSideAggregation"), true))
                {
                    if (!aggregateDescribeSet)
                    {
                        metadata = SalesforceConnector.ConnectionStringParser2.Z(bzh, statement.GetTableName());
                        builder.SetObjectDescribe(metadata);
                        aggregateDescribeSet = true;
                    }
                    groupBy = new SalesforceConnector.TextBuilder();
                    resolver = bzh.GetFunctionResolver(statement);
                    builder.AppendGroupByColumn(groupBy, expression, resolver);
                    // Handled only when the group-by builder's x() is positive after
                    // AppendGroupByColumn.
                    handled = groupBy.x() > 0;
                }
            }
            catch (SalesforceConnector.ApiException)
            {
                handled = false;
            }
            if (!handled)
            {
                this.ReportSkipped(expression, EvdeFen.Sql.OperationRank.Grouping);
            }
            result = handled;
            return result;
        }

        /// <summary>
        /// The HAVING decision is made on the first call and cached in havingResult for every later
        /// call.
        /// </summary>
        protected internal override System.Boolean VisitHavingCondition(EvdeFen.Sql.SqlConditionNode condition)
        {
            System.Boolean result;
            if (this.isOrderItemsRest)
            {
                return false;
            }
            try
            {
                if (!havingVisited)
                {
                    havingVisited = true;
                    // Without a GROUP BY, the condition is passed to the base H with the Having
                    // rank and rejected.
                    if (statement.GetGroupBy() == null || statement.GetGroupBy().Size() == 0)
                    {
                        base.H(condition, EvdeFen.Sql.OperationRank.Having);
                        havingResult = false;
                        return false;
                    }
                    else
                    {
                        // The whole HAVING clause is built from the statement, not from the
                        // condition argument. The cast below requires the statement to be a
                        // SqlSelectStatement.
                        builder.BuildHavingClause();
                        this.ReportSkipped(((EvdeFen.Sql.SqlSelectStatement)(statement)).GetHavingClause(), EvdeFen.Sql.OperationRank.Having);
                        havingResult = true;
                        return havingResult;
                    }
                }
                else
                {
                    result = havingResult;
                    return result;
                }
            }
            catch (SalesforceConnector.ApiException)
            {
                // havingVisited is already true here, so every later call also returns the false
                // set below.
                base.H(condition, EvdeFen.Sql.OperationRank.Having);
                return this.havingResult = false;
            }
        }

        /// <summary>
        /// Outside OrderItemsRest, the first call builds the entire WHERE clause from the statement
        /// and caches the outcome. For OrderItemsRest, each call is judged afresh by
        /// IsOrderIdLookup.
        /// </summary>
        protected internal override System.Boolean VisitWhereExpression(EvdeFen.Sql.SqlExpression expression)
        {
            System.Boolean lookupResult;
            System.Boolean result;
            if (this.isOrderItemsRest)
            {
                try
                {
                    lookupResult = IsOrderIdLookup(expression, false);
                    return lookupResult;
                }
                catch (SalesforceConnector.ApiException)
                {
                    return false;
                }
            }
            else
            {
                if (!this.whereVisited)
                {
                    try
                    {
                        // The clause comes from the statement's criteria, so the expression
                        // argument only matters on the OrderItemsRest path.
                        builder.BuildWhereClause();
                        this.ReportSkipped(statement.GetCriteria(), EvdeFen.Sql.OperationRank.Where);
                        whereResult = true;
                        return whereResult;
                    }
                    catch (System.Exception)
                    {
                        // Any exception, not only ApiException, marks the WHERE clause as not
                        // handled.
                        whereResult = false;
                        return false;
                    }
                    finally
                    {
                        this.whereVisited = true;
                    }
                }
                else
                {
                    result = whereResult;
                    return result;
                }
            }
        }

        /// <summary>
        /// Walks an expression tree and reports each node found in the builder's skipped list via p
        /// with Partial and the base H with the given rank. Descent stops at a reported node.
        /// Otherwise it recurses into SqlCondition and SqlCriteria operands and into the operand of
        /// SqlConditionNot; other node types and null end the walk. Example: for a=1 AND b=2 with
        /// only b=2 skipped, the SqlCondition is descended, a=1's operands are checked and ignored,
        /// and b=2 is reported once.
        /// </summary>
        private void ReportSkipped(EvdeFen.Sql.SqlExpression expression, EvdeFen.Sql.OperationRank rank)
        {
            if (expression != null)
            {
                if (builder.GetSkippedCriteria().Contains(expression))
                {
                    p(EvdeFen.Sql.ResultInfo.Partial);
                    base.H(expression, rank);
                }
                else
                {
                    if (expression is EvdeFen.Sql.SqlCondition)
                    {
                        this.ReportSkipped(((EvdeFen.Sql.SqlCondition)(expression)).GetLeft(), rank);
                        this.ReportSkipped(((EvdeFen.Sql.SqlCondition)(expression)).GetRight(), rank);
                    }
                    else
                    {
                        if (expression is EvdeFen.Sql.SqlConditionNot)
                        {
                            this.ReportSkipped((EvdeFen.Sql.SqlConditionNode)(((EvdeFen.Sql.SqlConditionNot)(expression)).GetCondition()), rank);
                        }
                        else
                        {
                            if (expression is EvdeFen.Sql.SqlCriteria)
                            {
                                this.ReportSkipped(((EvdeFen.Sql.SqlCriteria)(expression)).GetLeft(), rank);
                                this.ReportSkipped(((EvdeFen.Sql.SqlCriteria)(expression)).GetRight(), rank);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only for a SqlCriteria on OrderId with EQUAL outside any NOT, or for an AND of such
        /// criteria. Example: OrderId='x' AND OrderId='y' gives true; OrderId='x' OR OrderId='y'
        /// gives false; NOT (OrderId='x') gives false.
        /// </summary>
        private System.Boolean IsOrderIdLookup(EvdeFen.Sql.SqlExpression expression, System.Boolean negated)
        {
            EvdeFen.Sql.SqlCondition condition;
            EvdeFen.Sql.SqlLogicalOperator logicOp;
            System.Boolean leftResult;
            System.Boolean rightResult;
            EvdeFen.Sql.SqlCriteria criteria;
            EvdeFen.Sql.ComparisonType comparison;
            ColumnNameHolder column, value;
            SalesforceConnector.TableMetadata metadata;
            System.Boolean result;
            if (expression is EvdeFen.Sql.SqlCondition)
            {
                condition = ((EvdeFen.Sql.SqlCondition)(expression));
                logicOp = condition.GetLogicOp();
                leftResult = false;
                rightResult = false;
                if (logicOp == EvdeFen.Sql.SqlLogicalOperator.And)
                {
                    leftResult = IsOrderIdLookup(condition.GetLeft(), negated);
                    rightResult = IsOrderIdLookup(condition.GetRight(), negated);
                }
                // Only AND recurses; for any other operator both sides stay false, so the result
                // is false.
                result = rightResult && leftResult;
                return result;
            }
            else
            {
                if (expression is EvdeFen.Sql.SqlConditionNot)
                {
                    // Entering a NOT always sets negated, and it is never cleared again, so even a
                    // double NOT yields false.
                    return IsOrderIdLookup(((EvdeFen.Sql.SqlConditionNot)(expression)).GetCondition(), true);
                }
                else
                {
                    // Anything that is neither a condition nor a NOT is assumed to be a
                    // SqlCriteria; the cast fails for other types.
                    criteria = ((EvdeFen.Sql.SqlCriteria)(expression));
                    comparison = criteria.GetOperator();
                    column = new ColumnNameHolder();
                    value = new ColumnNameHolder();
                    metadata = SalesforceConnector.ConnectionStringParser2.Z(bzh, statement.GetTableName());
                    // column's mz() is compared to OrderId only when X returns true; otherwise the
                    // criterion is rejected.
                    if (SalesforceConnector.ConnectionStringParser2.X(criteria, column, value, metadata, comparison, null))
                    {
                        return SalesforceConnector.StringUtil.EqualsIgnoreCase(column.mz(), "OrderId") && comparison == EvdeFen.Sql.ComparisonType.EQUAL && !negated;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Must run before any Visit override, because they all read statement, builder and the
        /// flags set here.
        /// </summary>
        protected internal override EvdeFen.Sql.IQueryEvaluationResult Evaluate(EvdeFen.Sql.SqlQueryStatement query)
        {
            string tableName;
            EvdeFen.Sql.IQueryEvaluationResult result;
            statement = query;
            builder = new SalesforceConnector.SoqlBuilder(bzh, query);
            builder.ThrowOnError = true;
            builder.SetLogger(bzh.GetLogger());
            // Lower-casing first lets the case-sensitive Equals calls against lowercase literals
            // below match any casing.
            tableName = statement.GetTableName().ToLower();
            this.isOrderItemsRest = SalesforceConnector.StringUtil.EqualsIgnoreCase(tableName, "OrderItemsRest");
            // View mode is on for the picklistvalues, tablerelationships and formulas tables.
            builder.SetViewMode("picklistvalues".Equals(tableName) || "tablerelationships".Equals(tableName) || "formulas".Equals(tableName));
            try
            {
                // AggregateCompoundFields falls back to false and is passed straight to
                // SetAllowAnyOrder.
                aggregateCompoundFields = SalesforceConnector.StringUtil.GetBoolean(bzh.GetConnectionProperty("AggregateCompoundFields"), false);
                builder.SetAllowAnyOrder(aggregateCompoundFields);
                serverAggregationAllowed = CanAggregateOnServer(query);
            }
            catch (SalesforceConnector.ApiException)
            {

            }
            // The base evaluation runs even if reading the connection properties failed above.
            result = base.Evaluate(query);
            return result;
        }

        /// <summary>
        /// Ignores its argument. It is false for OrderItemsRest, and otherwise false only when a
        /// join was handled and an inner or left join exists. Example: joinResult true with hasJoin
        /// true gives false; joinResult false gives true.
        /// </summary>
        protected internal override System.Boolean IsFullyResolved(EvdeFen.Sql.SqlExpression expression)
        {
            return !this.isOrderItemsRest && (!this.joinResult || !this.hasJoin);
        }

        /// <summary>
        /// True only when there is a GROUP BY, every selected SqlGeneralColumn appears in it and
        /// none is a wildcard, and no more than 100 columns are selected. Example: SELECT a.Name,
        /// COUNT(*) ... GROUP BY a.Name passes the column check.
        /// </summary>
        private System.Boolean CanAggregateOnServer(EvdeFen.Sql.SqlQueryStatement query)
        {
            EvdeFen.Sql.SqlTable singleTable;
            SalesforceConnector.NameDictionary<System.String, System.Object> groupedColumns;
            EvdeFen.Sql.SqlGeneralColumn groupColumn;
            System.String alias;
            if (query.GetGroupBy() != null && query.GetGroupBy().Size() != 0)
            {
                // With no joins, every column is keyed by the single table's alias, so differing
                // column qualifiers do not matter.
                singleTable = query.GetJoins().Size() == 0 ? query.GetTable() : null;
                groupedColumns = new SalesforceConnector.NameDictionary<System.String, System.Object>();
                {
                    EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlExpression> groupEnum = query.GetGroupBy().GetEnumerator();
                    try
                    {
                        EvdeFen.Sql.SqlExpression groupItem;
                        while (groupEnum.MoveNext())
                        {
                            groupItem = groupEnum.Current;
                            // Grouping items that are not plain columns add no key, so selected
                            // columns can never match them.
                            if (!(groupItem is EvdeFen.Sql.SqlGeneralColumn))
                            {
                                //do nothing
                            }
                            else
                            {
                                groupColumn = (EvdeFen.Sql.SqlGeneralColumn)(groupItem);
                                alias = singleTable != null ? singleTable.GetAlias() : groupColumn.GetTable().GetAlias();
                                // The key is the alias plus "." plus the lowercased column name,
                                // such as a.name for column Name under alias a; the same format is
                                // looked up below.
                                groupedColumns.Nv(alias + "." + groupColumn.GetColumnName().ToLower(), "");
                            }
                        }
                    }
                    finally
                    {
                        if (groupEnum != null)
                        {
                            ((System.IDisposable)(groupEnum)).Dispose();
                        }
                    }
                }
                {
                    EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> columnEnum = query.GetColumns().GetEnumerator();
                    try
                    {
                        EvdeFen.Sql.SqlColumn selected;
                        while (columnEnum.MoveNext())
                        {
                            selected = columnEnum.Current;
                            // Selected items that are not SqlGeneralColumn are not checked against
                            // the grouping.
                            if (!(selected is EvdeFen.Sql.SqlGeneralColumn))
                            {
                                //do nothing
                            }
                            else
                            {
                                alias = singleTable != null ? singleTable.GetAlias() : selected.GetTable().GetAlias();
                                // A wildcard, or any plain column absent from the GROUP BY, rules
                                // out server-side aggregation.
                                if (selected is EvdeFen.Sql.SqlWildcardColumn || !groupedColumns.ContainsKey(alias + "." + selected.GetColumnName().ToLower()))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (columnEnum != null)
                        {
                            ((System.IDisposable)(columnEnum)).Dispose();
                        }
                    }
                }
                // The count includes every selected item, so 101 selected columns give false even
                // if all are grouped.
                return query.GetColumns().Size() <= 100;
            }
            else
            {
                // Without a GROUP BY, server-side aggregation is never allowed.
                return false;
            }
        }

        /// <summary>
        /// The id check runs first, so an id column in any table, including
        /// polymorphiccolumnsrelationships, gets the Limited result with 750. The tablename column
        /// of polymorphiccolumnsrelationships gets Unsupported, and every other column gets
        /// Default; the last two both carry -1.
        /// </summary>
        protected internal override System.Object GetSpecialHandling(System.String tableName, System.String columnName)
        {
            if (SalesforceConnector.StringHelper.D(columnName, "id"))
            {
                p(EvdeFen.Sql.ResultInfo.Partial);
                return new EvaluationResult(EvaluationResult.EvaluationResultKind.Limited, 750);
            }
            if (SalesforceConnector.StringHelper.D(tableName, "polymorphiccolumnsrelationships") && SalesforceConnector.StringHelper.D(columnName, "tablename"))
            {
                p(EvdeFen.Sql.ResultInfo.Partial);
                return new EvaluationResult(EvaluationResult.EvaluationResultKind.Unsupported, -1);
            }
            return new EvaluationResult(EvaluationResult.EvaluationResultKind.Default, -1);
        }
    }
}

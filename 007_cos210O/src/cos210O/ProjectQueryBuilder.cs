/*
 * Shapes OData query text for project tables on top of ODataQueryBuilder. tu replaces the base
 * list for ExpandAll star queries and for the Stages table, skipping pseudo columns and ProjectId.
 * H(parser) maps the Stages link columns to their navigation names. H(expression...) walks a WHERE
 * tree to collect criteria the server cannot evaluate, and i reports whether any were found. Guid
 * columns are limited to EQUAL and IN.
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class ProjectQueryBuilder : ODataQueryBuilder {
    protected internal override string tu(SqlQueryStatement statement) {
        gBj<string> expanded = new gBj<string>();
        TextBuilder builder = new TextBuilder(base.tu(statement));
        // ExpandAll with SELECT * rebuilds the list from every column dcd knows, not only those in
        // the statement.
        if (dby.Equals("ExpandAll") && statement.IsAsteriskQuery())
        {
            builder = new TextBuilder();
            foreach (ColumnInfo column in dcd.y())
            {
                if (tV(column.GetColumnName()) || Bc.DY("ProjectId", column.GetColumnName()))
                {
                    continue;
                }
                X(column, ODataQueryBuilder.HM(column.GetColumnName(), dcd), builder, expanded);
            }
        }
        // This branch starts a fresh builder, so for Stages it overrides both the base result and
        // the ExpandAll result. The expanded list is shared by both branches, and columns that
        // dcd.f does not find are skipped.
        if (Bc.DY(statement.GetTableName(), "Stages"))
        {
            builder = new TextBuilder();
            foreach (SqlColumn column in statement.GetColumns())
            {
                string name = column.GetColumnName();
                if (!dcd.f(name) || tV(name) || Bc.DY("ProjectId", name))
                {
                    continue;
                }
                TableOperationBase.T(ODataQueryBuilder.HM(column.GetColumnName(), dcd), builder, expanded);
            }
        }
        string result = builder.ToString();
        // Removes the "EvdeFen." prefix from the built list before it is returned.
        result = Bc.DV(result, "EvdeFen.", "");
        return result;
    }
    protected internal override bool tV(string columnName) {
        // A column counts as pseudo only when dcd knows it and its "ispseudocolumn" extra info
        // reads as true, so unknown columns are never pseudo.
        bool isPseudo = dcd.f(columnName) && Bc.GetBoolean(this.dcd.c(columnName).GetExtraInfo("ispseudocolumn"), false);
        return isPseudo;
    }
    public static string H(SqlParser parser) {
        string result;
        if (!Bc.DY(parser.GetStatement().GetTableName(), "Stages"))
        {
            result = "";
        }
        else
        {
            TextBuilder builder = new TextBuilder();
            foreach (SqlColumn column in parser.GetSelect().GetColumns())
            {
                string name = column.GetColumnName();
                // A "*" anywhere in the select list returns all three navigation names at once,
                // ignoring every other column.
                if ("*".Equals(name))
                {
                    return "Phase, WorkflowStatusPage, ProjectDetailPages";
                }
                if (Bc.DY(name, "LinkedPhase"))
                {
                    builder.dk("Phase, ");
                }
                else if (Bc.DY(name, "LinkedWorkFlowStatusPage"))
                {
                    builder.dk("WorkflowStatusPage, ");
                }
                else if (Bc.DY(name, "LinkedProjectDetailPages"))
                {
                    builder.dk("ProjectDetailPages, ");
                }
            }
            // When no link column is selected, the result is "".
            if (builder.H() == 0)
            {
                result = "";
            }
            else
            {
                // The end position H() - 2 drops the trailing two-character ", ". For example,
                // LinkedPhase with LinkedProjectDetailPages builds "Phase, ProjectDetailPages, "
                // before trimming.
                result = joP.y(builder, 0, builder.H() - 2);
            }
        }
        return result;
    }
    /// <summary>
    /// Recurses through conditions and NOT, and treats every other node as a SqlCriteria, so any
    /// other node type fails the cast.
    /// </summary>
    public static void H(SqlExpression expression, Wt columns, gBj<string> unsupported) {
        if (expression is SqlCondition)
        {
            SqlCondition condition = (SqlCondition)expression;
            H(condition.GetLeft(), columns, unsupported);
            H(condition.GetRight(), columns, unsupported);
            return;
        }
        if (expression is SqlConditionNot)
        {
            H(((SqlConditionNot)expression).GetCondition(), columns, unsupported);
            return;
        }
        SqlCriteria criteria = (SqlCriteria)expression;
        ComparisonType op = criteria.GetOperator();
        CriterionOperand target = new CriterionOperand();
        bool resolved = OperationHelpers.x(criteria, target, new CriterionOperand(), columns, op, "other:internalname");
        // IS and IS_NOT are never supported, and neither is any criterion that OperationHelpers.x
        // cannot resolve. A Guid column compared with any operator other than EQUAL or IN is
        // collected as unsupported.
        bool supported = resolved && op != ComparisonType.IS && op != ComparisonType.IS_NOT
            && (op == ComparisonType.EQUAL || op == ComparisonType.IN || !IsGuidColumn(target.I));
        if (!supported)
        {
            unsupported.Add(target.T);
        }
        return;
    }
    public static bool i(SqlExpression expression, Wt columns) {
        gBj<string> unsupported = new gBj<string>();
        H(expression, columns, unsupported);
        // Returns true when unsupported.RF() is nonzero after the walk.
        bool hasUnsupported = unsupported.RF() != 0;
        return hasUnsupported;
    }
    private static bool IsGuidColumn(ColumnInfo column) {
        bool isGuid = Bc.DY(column.GetExtraInfo("other:internaldatatype"), "Edm.Guid");
        return isGuid;
    }
}
}

/*
 * Translates a parsed SQL SELECT statement into OData query-option strings: a select list, a
 * filter, an order-by list, an expand list, an apply transformation chain and, when every key
 * column is matched by equality, an entity key URL. The setters configure the version, literal
 * formats, flags and the table metadata dcd, and they must run before L, which fills the clause
 * fields one stage after another. Shared state carries results between the stages. dcc collects
 * navigation expansions that the select and filter steps add to and BuildExpand reads. keyLookup
 * gathers key equalities while filtering, and filterSupported records any condition that could not
 * be translated.
 */
namespace cos210O
{
    internal partial class ODataQueryBuilder
    {
        /// <summary>
        /// Aggregate columns take the BuildAggregates route only when dcl is set; otherwise the
        /// select list is built only while Bc.EE accepts selectClause. Qp must run before
        /// BuildExpand because it fills the per-expansion filter builders in dcc, and BuildExpand
        /// runs last so it sees every expansion that tu and Qp recorded. aggregation.m and
        /// aggregation.u are assigned after Qc, so the aggregation.p() test inside Qc only sees
        /// this call's V and S.
        /// </summary>
        public virtual void L(EvdeFen.Sql.SqlQueryStatement statement)
        {
            if (dcl && HasAggregates(statement.GetColumns()))
            {
                BuildAggregates(statement.GetColumns());
            }
            else if (Bc.EE(selectClause))
            {
                // Count detection runs only on the non-aggregate path and before tu, so countMode
                // reflects the raw select columns.
                DetectCountMode(statement);
                selectClause = tu(statement);
            }

            filterClause = Qp(statement);
            aggregation.S = BuildHaving(statement);
            orderByClause = Qc(statement);
            aggregation.m = filterClause;
            // BuildGroupBy returns null when no group-by expression resolves to a known column,
            // and a null u keeps groupby out of the chain that E() assembles.
            aggregation.u = BuildGroupBy(statement.GetGroupBy(), dcd, false, dci);
            expandClause = BuildExpand();
        }

        public string H()
        {
            return selectClause;
        }

        public string X()
        {
            return orderByClause;
        }

        public string p()
        {
            return filterClause;
        }

        public string D()
        {
            return expandClause;
        }

        /// <summary>
        /// The key URL is only attempted when dcs is set. keyLookup.W relies on the key equalities
        /// collected while Qp translated the criteria, so this is meaningful only after L has run.
        /// </summary>
        public virtual string H(string serviceUrl, string tableName, string entityUrl)
        {
            if (!dcs)
            {
                return "";
            }

            return keyLookup.W(serviceUrl, tableName, entityUrl, dck, odataVersion, dcm, dateFormat, dateTimeFormat, dateTimeOffsetFormat, dcr);
        }

        /// <summary>
        /// countMode stays None unless DetectCountMode saw a formula column named count, so a
        /// statement without one reports "None".
        /// </summary>
        public virtual string y()
        {
            if (countMode == ODataQueryBuilder.Fk.InlineCount)
            {
                return "InlineCount";
            }

            if (countMode == ODataQueryBuilder.Fk.CountOnly)
            {
                return "CountOnly";
            }

            return "None";
        }

        /// <summary>
        /// Bc.n receives the current version as its fallback argument. odataVersion drives many
        /// branches: below 4, navigation columns are selected as property/name and contains maps to
        /// substringof; from 4, they go into per-expansion $select lists, nested expansion filters
        /// are built, and date-part functions expect datetimeoffset.
        /// </summary>
        public void Q(string version)
        {
            odataVersion = Bc.n(version, odataVersion);
        }

        /// <summary>
        /// dcd is the table metadata behind every column lookup here; tu, Qp and the name helpers
        /// dereference it, so it must be set before L.
        /// </summary>
        public void n(Wt table)
        {
            dcd = table;
        }

        /// <summary>
        /// dcl turns on aggregation handling: BuildAggregates in L, the alias map that Qc passes to
        /// O, and translation of the HAVING clause.
        /// </summary>
        public void E(bool value)
        {
            dcl = value;
        }

        /// <summary>
        /// j lets non-aggregate function columns that y recognizes be emitted as 'function as
        /// alias' entries of the compute() transformation.
        /// </summary>
        public void H(bool value)
        {
            j = value;
        }

        public void f(string format)
        {
            dateTimeFormat = format;
        }

        public void K(string format)
        {
            dateTimeOffsetFormat = format;
        }

        public void c(string format)
        {
            dateFormat = format;
        }

        /// <summary>
        /// A lambda rejected by Bc.EE keeps the previous operator, which defaults to any. The
        /// operator is written between a collection column and "(x: ...)" in filters, and the value
        /// "none" makes every comparison involving a collection column Unsupported.
        /// </summary>
        public void p(string lambda)
        {
            if (!Bc.EE(lambda))
            {
                lambdaOperator = lambda;
            }
        }

        public void v(bool value)
        {
            dcm = value;
        }

        public void T(string value)
        {
            dck = value;
        }

        /// <summary>
        /// a switches the builder into a mode where the whole query is reached through the
        /// navigation path dci: tu registers dci as the only expansion, Qp disables the key URL,
        /// and columns for which TableOperationBase.HO does not hold are placed under that path.
        /// </summary>
        public void D(bool value)
        {
            a = value;
        }

        public void b(bool value)
        {
            dcn = value;
        }

        public void U(string value)
        {
            dcj = value;
        }

        public void W(string value)
        {
            dci = value;
        }

        public void G(string value)
        {
            dby = value;
        }

        public void QL(bool value)
        {
            dcr = value;
        }

        /// <summary>
        /// Names are lowered here, and the criteria translation lowers the column name before the
        /// lookup, so matching ignores case. A comparison on one of these columns never produces
        /// filter text: it becomes Ignored when the D hook returns true and Unsupported otherwise.
        /// </summary>
        public void QQ(string[] columns)
        {
            customFilterColumns = new gBj<string>();
            foreach (string column in columns)
            {
                customFilterColumns.Add(column.ToLower());
            }
        }

        public void QS(bool value)
        {
            dco = value;
        }

        public void Qn(bool value)
        {
            dcp = value;
        }

        /// <summary>
        /// filterSupported starts true and is only ever set to false, whenever H meets an
        /// untranslatable condition or the 1000 limit, so once cleared it stays cleared for the
        /// rest of this instance's life.
        /// </summary>
        public bool c()
        {
            return filterSupported;
        }

        public void QE(string value)
        {
            J = value;
        }

        public void QH(bool value)
        {
            dcs = value;
        }

        /// <summary>
        /// Assembles the $apply chain in a fixed order: compute, the WHERE filter, groupby with the
        /// aggregate folded inside when both exist, a standalone aggregate, and finally the HAVING
        /// filter. The result is null when Bc.EE holds for V, E, u and S; a WHERE filter in m alone
        /// never produces a chain.
        /// </summary>
        public string E()
        {
            if (Bc.EE(aggregation.V) && Bc.EE(aggregation.E) && Bc.EE(aggregation.u) && Bc.EE(aggregation.S))
            {
                return null;
            }

            TextBuilder apply = new TextBuilder();
            AppendTransformation(apply, "compute", aggregation.V);
            if (!Bc.EE(aggregation.m))
            {
                AppendTransformation(apply, "filter", Bc.Eo(aggregation.m));
            }

            // Both parts present gives groupby(u,aggregate(...)); with only u, groupby stands
            // alone, and with only E, a separate aggregate() transformation follows. For example,
            // u "(Name)" with E set produces groupby((Name),aggregate(X)), where X is Bc.Eo
            // applied to E.
            if (aggregation.u != null && aggregation.E != null)
            {
                AppendTransformation(apply, "groupby", aggregation.u + ",aggregate(" + Bc.Eo(aggregation.E) + ")");
            }
            else
            {
                AppendTransformation(apply, "groupby", aggregation.u);
                if (aggregation.E != null)
                {
                    AppendTransformation(apply, "aggregate", Bc.Eo(aggregation.E));
                }
            }

            if (!Bc.EE(aggregation.S))
            {
                AppendTransformation(apply, "filter", Bc.Eo(aggregation.S));
            }

            return apply.ToString();
        }

        /// <summary>
        /// Every formula column named count sets hasCount, and every other column, including other
        /// formulas, sets hasOther. SELECT COUNT(*) alone gives CountOnly, SELECT Name, COUNT(*)
        /// gives InlineCount, and a statement without any count leaves countMode unchanged.
        /// </summary>
        private void DetectCountMode(EvdeFen.Sql.SqlQueryStatement statement)
        {
            bool hasCount = false;
            bool hasOther = false;
            foreach (EvdeFen.Sql.SqlColumn column in statement.GetColumns())
            {
                if (column is EvdeFen.Sql.SqlFormulaColumn && Bc.DY(column.GetColumnName(), "count"))
                {
                    hasCount = true;
                }
                else
                {
                    hasOther = true;
                }
            }

            if (hasCount && !hasOther)
            {
                countMode = ODataQueryBuilder.Fk.CountOnly;
            }
            else if (hasCount)
            {
                countMode = ODataQueryBuilder.Fk.InlineCount;
            }
        }

        /// <summary>
        /// Returns at the first formula column that p classifies as an aggregate against
        /// aggregateFunctions; plain columns never count.
        /// </summary>
        private bool HasAggregates(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
        {
            foreach (EvdeFen.Sql.SqlColumn column in columns)
            {
                if (column is EvdeFen.Sql.SqlFormulaColumn && p((EvdeFen.Sql.SqlFormulaColumn)column, aggregateFunctions))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the $select list in three passes. First, every non-pseudo column's internal name
        /// is recorded as remaining, and navigation properties are registered as expansions. Next,
        /// the selected columns are appended and removed from remainingColumns. Finally, the result
        /// is chosen among an explicit list, '*', an expanded full list or an empty list, based on
        /// dby, a and the wildcard. An empty remainingColumns means every table column was named.
        /// </summary>
        protected internal virtual string tu(EvdeFen.Sql.SqlQueryStatement statement)
        {
            gBj<string> selectedNames = new gBj<string>();
            gBj<string> remainingColumns = new gBj<string>();
            TextBuilder selectList = new TextBuilder();
            TextBuilder computeList = new TextBuilder();
            bool hasNavigation = false;
            // In a mode, the navigation path dci becomes the single expansion, and its flag starts
            // true so BuildExpand always emits it.
            if (a)
            {
                dcc.W.Add((object)dci);
                dcc.a.Add((object)new TextBuilder());
                dcc.E.Add((object)new TextBuilder());
                dcc.P.Add((object)true);
            }

            for (int index = 0; index < dcd.H(); index++)
            {
                EvdeFen.Sql.ColumnInfo column = dcd.G(index);
                string name = TableOperationBase.HH(column);
                // The Contains check keeps each internal name once, even when two columns share
                // it.
                if (!this.tV(column.GetColumnName()) && !remainingColumns.Contains(name))
                {
                    remainingColumns.Add(name);
                }

                bool isNavigation = Bc.GetBoolean(column.GetExtraInfo("other:isnavigation"), false);
                bool supportsSelect = Bc.GetBoolean(column.GetExtraInfo("other:supportsselect"), true);
                string navigationProperty = column.GetExtraInfo("other:navproperty");
                // Outside a mode, each selectable navigation property gets one expansion entry
                // with its own select and filter builders and a false flag; the Contains check
                // keeps one entry per property even when many columns point to it.
                if (!a && isNavigation && supportsSelect && !dcc.W.Contains((object)navigationProperty))
                {
                    hasNavigation = true;
                    dcc.W.Add((object)navigationProperty);
                    dcc.a.Add((object)new TextBuilder());
                    dcc.E.Add((object)new TextBuilder());
                    dcc.P.Add((object)false);
                }
            }

            bool hasWildcard = false;
            foreach (EvdeFen.Sql.SqlColumn column in statement.GetColumns())
            {
                // A wildcard ends the scan immediately, so later columns are never visited, and
                // hasWildcard then drives the choice between '*' and the ExpandAll listing.
                if (column is EvdeFen.Sql.SqlWildcardColumn)
                {
                    selectList.p(0);
                    hasWildcard = true;
                    break;
                }

                if (column is EvdeFen.Sql.SqlGeneralColumn)
                {
                    this.H(statement, (EvdeFen.Sql.SqlGeneralColumn)column, selectedNames, remainingColumns, selectList);
                }
                else if (column is EvdeFen.Sql.SqlFormulaColumn)
                {
                    EvdeFen.Sql.SqlFormulaColumn formula = (EvdeFen.Sql.SqlFormulaColumn)column;
                    M(statement, formula, selectedNames, remainingColumns, selectList);
                    // Function columns are visited by M first so that their referenced columns
                    // count as selected; with j set, those recognized by y also become compute
                    // entries joined by ", ".
                    if (j && y(formula, aggregateFunctions))
                    {
                        computeList.dk(computeList.H() > 0 ? ", " : "").dk(FormatFunction(formula)).dk(" as ").dk(column.GetAlias());
                    }
                }
            }

            if (computeList.H() > 0)
            {
                aggregation.V = computeList.ToString();
            }

            bool useStar = false;
            // When no table column is left unselected and dby is not ExpandAll, the explicit list
            // gives way: UseStar writes '*' instead, and any other mode clears the per-expansion
            // select builders.
            if (!dby.Equals("ExpandAll") && remainingColumns.RF() == 0)
            {
                selectList.p(0);
                if (dby.Equals("UseStar"))
                {
                    selectList.dk("*");
                    useStar = true;
                }
                else
                {
                    dcc.a.Clear();
                }
            }
            else if (hasWildcard && dby.Equals("ExpandAll"))
            {
                remainingColumns.Clear();
                AddAllColumns(remainingColumns, selectList, selectedNames);
            }
            else if (!hasWildcard && a && remainingColumns.RF() > 0 && ((odataVersion < 4d && selectList.y("/") == -1) || (odataVersion >= 4d && dcc.a.G() > 0)))
            {
                TextBuilder target = selectList;
                if (odataVersion >= 4d && dcc.a.G(0).H() == 0)
                {
                    target = dcc.a.G(0);
                }

                for (int index = 0; index < dcd.H(); index++)
                {
                    EvdeFen.Sql.ColumnInfo column = dcd.G(index);
                    if (!TableOperationBase.HO(column) && Bc.GetBoolean(column.GetExtraInfo("other:supportsselect"), true))
                    {
                        X(column, HM(column.GetColumnName(), dcd), target, selectedNames);
                        break;
                    }
                }
            }
            else if (hasWildcard || remainingColumns.RF() == 0)
            {
                // SELECT *, or a selection naming every column, with no earlier branch applying,
                // only marks useStar; nothing is written to the list here.
                useStar = true;
            }

            // Navigation columns are expanded only after a star selection and only when tu
            // registered a navigation property; hasNavigation stays false in a mode.
            if (useStar && hasNavigation)
            {
                if (dby.Equals("ExpandAll"))
                {
                    AddAllColumns(remainingColumns, selectList, selectedNames);
                }

                ExpandNavigationColumns(selectList, odataVersion, dcd, dcc);
            }

            return selectList.ToString();
        }

        /// <summary>
        /// Adds every non-pseudo column whose internal name is not in addedColumns yet. Navigation
        /// columns with a registered expansion go through W and have that expansion's flag passed
        /// true through P.p. Other names containing a dot after their first character are shortened
        /// by joP.H at that dot's index before being appended through X.
        /// </summary>
        private void AddAllColumns(gBj<string> addedColumns, TextBuilder selectList, gBj<string> selectedNames)
        {
            for (int index = 0; index < dcd.H(); index++)
            {
                EvdeFen.Sql.ColumnInfo column = dcd.G(index);
                string name = HM(column.GetColumnName(), dcd);
                if (this.tV(column.GetColumnName()) || addedColumns.Contains(name))
                {
                    continue;
                }

                addedColumns.Add(name);
                bool isNavigation = Bc.GetBoolean(column.GetExtraInfo("other:isnavigation"), false);
                bool supportsSelect = Bc.GetBoolean(column.GetExtraInfo("other:supportsselect"), true);
                string navigationProperty = column.GetExtraInfo("other:navproperty");
                if (!a && isNavigation && supportsSelect && dcc.W.Contains((object)navigationProperty))
                {
                    W(column, column.GetColumnName(), selectList, selectedNames, navigationProperty, true, odataVersion, dcc);
                    for (int expansion = 0; expansion < dcc.W.G(); expansion++)
                    {
                        if (navigationProperty.Equals(dcc.W.G(expansion)))
                        {
                            dcc.P.p(true, expansion);
                            break;
                        }
                    }
                }
                else
                {
                    name = name.IndexOf('.') > 0 ? joP.H(name, 0, name.IndexOf('.')) : name;
                    X(column, name, selectList, selectedNames);
                }
            }
        }

        /// <summary>
        /// Static, so it depends only on its arguments. Columns that are not navigation or do not
        /// support select are skipped. Before the first navigation column, '*' is written when the
        /// list's H() is 0, and each column is routed through W with a fresh selectedNames set, so
        /// earlier main-list selections never suppress it.
        /// </summary>
        private static void ExpandNavigationColumns(TextBuilder selectList, double version, Wt table, ODataQueryBuilder.FE expansions)
        {
            for (int index = 0; index < table.H(); index++)
            {
                EvdeFen.Sql.ColumnInfo column = table.G(index);
                bool isNavigation = Bc.GetBoolean(column.GetExtraInfo("other:isnavigation"), false);
                bool supportsSelect = Bc.GetBoolean(column.GetExtraInfo("other:supportsselect"), true);
                string navigationProperty = column.GetExtraInfo("other:navproperty");
                if (!isNavigation || !supportsSelect)
                {
                    continue;
                }

                if (selectList.H() == 0)
                {
                    selectList.dk("*");
                }

                W(column, HM(column.GetColumnName(), table), selectList, new gBj<string>(), navigationProperty, true, version, expansions);
                for (int expansion = 0; expansion < expansions.W.G(); expansion++)
                {
                    if (!Bc.EE(navigationProperty) && navigationProperty.Equals(expansions.W.G(expansion)))
                    {
                        expansions.P.p(true, expansion);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Handles one plain column reference, and columns unknown to dcd are ignored. Selectable,
        /// non-pseudo, non-navigation columns of the main table are appended and removed from
        /// remainingColumns. Selectable navigation columns go into their expansion. Any other
        /// main-table column, such as a pseudo column, is only removed from remainingColumns, so it
        /// still counts as selected when '*' is decided.
        /// </summary>
        protected internal virtual void H(EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.SqlGeneralColumn column, gBj<string> selectedNames, gBj<string> remainingColumns, TextBuilder selectList)
        {
            EvdeFen.Sql.SqlTable table = statement.GetResolvedTable(column.GetTableName());
            if (!dcd.f(column.GetColumnName()))
            {
                return;
            }

            EvdeFen.Sql.ColumnInfo info = dcd.c(column.GetColumnName());
            bool isPseudo = Bc.GetBoolean(info.GetExtraInfo("IsPseudoColumn"), false);
            bool isNavigation = Bc.GetBoolean(info.GetExtraInfo("other:isnavigation"), false);
            bool supportsSelect = Bc.GetBoolean(info.GetExtraInfo("other:supportsselect"), true);
            if (!isPseudo && !isNavigation && supportsSelect && (table == null || table.GetName().Equals(statement.GetTableName())))
            {
                string name = HM(column.GetColumnName(), dcd);
                if (!this.tV(column.GetColumnName()))
                {
                    string dataType = info.GetExtraInfo("other:internaldatatype");
                    if (remainingColumns.Contains(name))
                    {
                        remainingColumns.Remove(name);
                    }

                    // When the internal data type contains '|', the name is shortened by joP.H at
                    // its first dot; the same '|' test changes dots into '/' in
                    // QualifiedColumnName and ColumnOperand.
                    if (!Bc.EE(dataType) && dataType.Contains("|"))
                    {
                        name = name.IndexOf('.') > 0 ? joP.H(name, 0, name.IndexOf('.')) : name;
                    }

                    X(info, name, selectList, selectedNames);
                }
            }
            else if (isNavigation && supportsSelect)
            {
                string name = HM(column.GetColumnName(), dcd);
                string navigationProperty = info.GetExtraInfo("other:navproperty");
                W(info, name, selectList, selectedNames, navigationProperty, true, odataVersion, dcc);
                for (int expansion = 0; expansion < dcc.W.G(); expansion++)
                {
                    if (navigationProperty.Equals(dcc.W.G(expansion)))
                    {
                        dcc.P.p(true, expansion);
                        break;
                    }
                }
            }
            else if (table == null || table.GetName().Equals(statement.GetTableName()))
            {
                string name = HM(column.GetColumnName(), dcd);
                if (remainingColumns.Contains(name))
                {
                    remainingColumns.Remove(name);
                }
            }
        }

        /// <summary>
        /// Plain columns contribute nothing here and reach the apply chain only through the
        /// group-by. Aggregate formulas each become one aggregate expression, joined with ",". With
        /// j set, other functions recognized by y become compute entries joined with ", ".
        /// aggregation.E and V are only assigned when their builder's H() is above 0.
        /// </summary>
        private void BuildAggregates(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns)
        {
            TextBuilder aggregate = new TextBuilder();
            TextBuilder aggregates = new TextBuilder();
            TextBuilder computes = new TextBuilder();
            foreach (EvdeFen.Sql.SqlColumn column in columns)
            {
                aggregate.p(0);
                if (column is EvdeFen.Sql.SqlGeneralColumn)
                {
                    continue;
                }

                if (column is EvdeFen.Sql.SqlFormulaColumn && p((EvdeFen.Sql.SqlFormulaColumn)column, aggregateFunctions))
                {
                    AppendAggregate((EvdeFen.Sql.SqlFormulaColumn)column, null, aggregate);
                }
                else if (column is EvdeFen.Sql.SqlFormulaColumn && j && y((EvdeFen.Sql.SqlFormulaColumn)column, aggregateFunctions))
                {
                    computes.dk(computes.H() > 0 ? ", " : "").dk(FormatFunction((EvdeFen.Sql.SqlFormulaColumn)column)).dk(" as ").dk(column.GetAlias());
                }

                if (aggregate.H() > 0)
                {
                    aggregates.dk(aggregates.H() > 0 ? "," : "").dk(aggregate);
                }
            }

            if (aggregates.H() > 0)
            {
                aggregation.E = aggregates.ToString();
            }

            if (computes.H() > 0)
            {
                aggregation.V = computes.ToString();
            }
        }

        /// <summary>
        /// Recursive writer for one aggregate expression. A name that is not in aggregateFunctions
        /// is replaced by the formatted function. COUNT(DISTINCT x) recurses into the distinct
        /// formula with the count as parent, so that formula's name and alias are used. A count
        /// that AggregateName turns into $count writes "$count as alias". Other aggregates first
        /// write " with name as alias" and then hand each argument to InsertColumnName or
        /// InsertValue, both of which pass position 0 to RV.
        /// </summary>
        private void AppendAggregate(EvdeFen.Sql.SqlFormulaColumn formula, EvdeFen.Sql.SqlFormulaColumn parent, TextBuilder builder)
        {
            string name = AggregateName(formula, parent);
            if (!ContainsIgnoreCase(name, aggregateFunctions))
            {
                builder.RV(0, FormatFunction(formula));
                return;
            }

            if (name.Equals("countdistinct") && Bc.DY(formula.GetColumnName(), "count") && formula.GetParameters().Get(0) is EvdeFen.Sql.SqlFormulaColumn)
            {
                AppendAggregate((EvdeFen.Sql.SqlFormulaColumn)formula.GetParameters().Get(0), formula, builder);
            }
            else if (name.Equals("$count"))
            {
                builder.dk("$count as " + formula.GetAlias());
            }
            else
            {
                builder.dk(" with " + name + " as " + formula.GetAlias());
                foreach (EvdeFen.Sql.SqlExpression parameter in formula.GetParameters())
                {
                    if (parameter is EvdeFen.Sql.SqlFormulaColumn)
                    {
                        AppendAggregate((EvdeFen.Sql.SqlFormulaColumn)parameter, formula, builder);
                    }
                    else if (parameter is EvdeFen.Sql.SqlWildcardColumn)
                    {
                        continue;
                    }
                    else if (parameter is EvdeFen.Sql.SqlGeneralColumn)
                    {
                        InsertColumnName((EvdeFen.Sql.SqlGeneralColumn)parameter, builder);
                    }
                    else if (parameter is EvdeFen.Sql.SqlValueExpression)
                    {
                        InsertValue((EvdeFen.Sql.SqlValueExpression)parameter, builder);
                    }
                }
            }
        }

        /// <summary>
        /// The qualified name includes the navigation path dci and is only passed on when the
        /// builder's H() is above 0.
        /// </summary>
        private void InsertColumnName(EvdeFen.Sql.SqlGeneralColumn column, TextBuilder builder)
        {
            string name = QualifiedColumnName(column, dcd, dci);
            if (builder.H() > 0)
            {
                builder.RV(0, name);
            }
        }

        /// <summary>
        /// Values that Bc.hn accepts are passed on as they are, and all others are wrapped in
        /// single quotes without any escaping.
        /// </summary>
        private void InsertValue(EvdeFen.Sql.SqlValueExpression expression, TextBuilder builder)
        {
            string value = expression.GetParameterValueAsString();
            if (Bc.hn(value))
            {
                builder.RV(0, value);
            }
            else
            {
                builder.RV(0, "'" + value + "'");
            }
        }

        /// <summary>
        /// Walks a formula's arguments recursively so that every plain column it references goes
        /// through H, which removes that column from remainingColumns; wildcards and literals add
        /// nothing.
        /// </summary>
        protected internal virtual void M(EvdeFen.Sql.SqlQueryStatement statement, EvdeFen.Sql.SqlFormulaColumn formula, gBj<string> selectedNames, gBj<string> remainingColumns, TextBuilder selectList)
        {
            foreach (EvdeFen.Sql.SqlExpression parameter in formula.GetParameters())
            {
                if (parameter is EvdeFen.Sql.SqlFormulaColumn)
                {
                    M(statement, (EvdeFen.Sql.SqlFormulaColumn)parameter, selectedNames, remainingColumns, selectList);
                }
                else if (parameter is EvdeFen.Sql.SqlWildcardColumn)
                {
                    continue;
                }
                else if (parameter is EvdeFen.Sql.SqlGeneralColumn)
                {
                    this.H(statement, (EvdeFen.Sql.SqlGeneralColumn)parameter, selectedNames, remainingColumns, selectList);
                }
            }
        }

        /// <summary>
        /// The aggregate test uses the normalized name from AggregateName, so AVG(Price) is looked
        /// up as average and a plain COUNT(Id) as $count. The functions list must therefore hold
        /// those forms rather than the SQL names. A COUNT wrapping DISTINCT is also accepted when
        /// functions contains countdistinct.
        /// </summary>
        public static bool p(EvdeFen.Sql.SqlFormulaColumn formula, string[] functions)
        {
            bool isAggregate = ContainsIgnoreCase(AggregateName(formula, null), functions);
            if (!isAggregate && Bc.DY("count", formula.GetColumnName()) && formula.GetParameters().Size() == 1 && formula.GetParameters().Get(0) is EvdeFen.Sql.SqlFormulaColumn && Bc.DY("distinct", ((EvdeFen.Sql.SqlFormulaColumn)formula.GetParameters().Get(0)).GetColumnName()))
            {
                foreach (string function in functions)
                {
                    if (Bc.DY(function, "countdistinct"))
                    {
                        isAggregate = true;
                        break;
                    }
                }
            }

            return isAggregate;
        }

        /// <summary>
        /// Stops at the first item that Bc.DY matches; an empty array gives false.
        /// </summary>
        private static bool ContainsIgnoreCase(string value, string[] values)
        {
            foreach (string item in values)
            {
                if (Bc.DY(value, item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the name is in the recognized list I. Any exception thrown by ValidateFunction
        /// is swallowed, which leaves the name null and not recognized. For an aggregate whose
        /// first argument is a formula, the answer comes recursively from that inner formula.
        /// </summary>
        public static bool y(EvdeFen.Sql.SqlFormulaColumn formula, string[] functions)
        {
            string name = null;
            try
            {
                name = ValidateFunction(formula.GetColumnName(), false);
            }
            catch (System.Exception)
            {
            }

            if (!Bc.EE(name))
            {
                return true;
            }

            if (ContainsIgnoreCase(AggregateName(formula, null), functions) && formula.GetParameters().Size() > 0 && formula.GetParameters().Get(0) is EvdeFen.Sql.SqlFormulaColumn)
            {
                return y((EvdeFen.Sql.SqlFormulaColumn)formula.GetParameters().Get(0), functions);
            }

            return false;
        }

        /// <summary>
        /// Uses the builder's own path dci, with a as the expand flag, so outside a mode navigation
        /// columns are never written by this route.
        /// </summary>
        protected internal virtual void X(EvdeFen.Sql.ColumnInfo column, string name, TextBuilder selectList, gBj<string> selectedNames)
        {
            W(column, name, selectList, selectedNames, dci, a, odataVersion, dcc);
        }

        /// <summary>
        /// Central routing for one selected column. Without expandNavigation, only non-navigation
        /// columns are written to the main list. With it, columns for which TableOperationBase.HO
        /// holds go to the main list, and so do others when no navigation property is given. Below
        /// version 4, the remaining columns become "property/name" in the main list. From version
        /// 4, they go into the select builder of the matching expansion, and nothing is written
        /// when no expansion matches.
        /// </summary>
        protected internal static void W(EvdeFen.Sql.ColumnInfo column, string name, TextBuilder selectList, gBj<string> selectedNames, string navigationProperty, bool expandNavigation, double version, ODataQueryBuilder.FE expansions)
        {
            if (!expandNavigation)
            {
                if (!Bc.GetBoolean(column.GetExtraInfo("other:isnavigation"), false))
                {
                    TableOperationBase.T(name, selectList, selectedNames);
                }

                return;
            }

            if (Bc.EE(navigationProperty))
            {
                if (!TableOperationBase.HO(column))
                {
                    TableOperationBase.T(name, selectList, selectedNames);
                }
            }
            else if (TableOperationBase.HO(column))
            {
                TableOperationBase.T(name, selectList, selectedNames);
            }
            else if (version < 4d)
            {
                TableOperationBase.T(navigationProperty + "/" + name, selectList, selectedNames);
            }
            else
            {
                for (int index = 0; index < expansions.W.G(); index++)
                {
                    if (navigationProperty.Equals(expansions.W.G(index)))
                    {
                        TableOperationBase.T(name, expansions.a.G(index), selectedNames);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Each sort expression that O resolves is written with " desc" for descending order and
        /// passed to TableOperationBase.T. A null result is simply dropped, so an unsortable key
        /// does not fail the query. With dcl set, aggregate formulas resolve to the aliases that s
        /// collects from the select list.
        /// </summary>
        protected internal virtual string Qc(EvdeFen.Sql.SqlQueryStatement statement)
        {
            TextBuilder sort = new TextBuilder();
            gcY<string, string> aliases = null;
            if (dcl)
            {
                aliases = s(statement.GetColumns(), aggregateFunctions);
            }

            foreach (EvdeFen.Sql.SqlOrderSpec spec in statement.GetOrderBy())
            {
                string expression = O(spec, dcd, dci, dcj, aggregation.p(), aggregateFunctions, aliases);
                if (!Bc.EE(expression))
                {
                    TableOperationBase.T(expression + (spec.GetOrder() == EvdeFen.Sql.SortOrder.Desc ? " desc" : ""), sort, null);
                }
            }

            return sort.ToString();
        }

        /// <summary>
        /// A plain column is sortable only when it is neither a collection nor a navigation and
        /// supportsorderby is not set false; its name is qualified with the navigation path. An
        /// aggregate formula is looked up by the key that W builds and replaced by its select
        /// alias, and without a matching alias nothing is sorted.
        /// </summary>
        public static string O(EvdeFen.Sql.SqlOrderSpec spec, Wt table, string navigationPath, string navigationType, bool withoutAggregation, string[] functions, gcY<string, string> aliases)
        {
            string result = null;
            if (spec.GetExpr() is EvdeFen.Sql.SqlGeneralColumn)
            {
                EvdeFen.Sql.SqlGeneralColumn column = (EvdeFen.Sql.SqlGeneralColumn)spec.GetExpr();
                EvdeFen.Sql.ColumnInfo info = OperationHelpers.HO(column.GetColumnName(), table);
                if (!Bc.GetBoolean(info.GetExtraInfo("other:iscollection"), false) && !Bc.GetBoolean(info.GetExtraInfo("other:isnavigation"), false) && Bc.GetBoolean(info.GetExtraInfo("other:supportsorderby"), true))
                {
                    string name = QualifiedColumnName(column, table, navigationPath);
                    // Sorting by a column behind a "navigation_set" is dropped when no aggregation
                    // is active, and EvdeFen/ pseudo names are never sorted on.
                    if (!(withoutAggregation && Bc.DY("navigation_set", navigationType)) && !name.StartsWith("EvdeFen/"))
                    {
                        result = name;
                    }
                }
            }
            else if (spec.GetExpr() is EvdeFen.Sql.SqlFormulaColumn && p((EvdeFen.Sql.SqlFormulaColumn)spec.GetExpr(), functions))
            {
                TextBuilder key = new TextBuilder();
                W((EvdeFen.Sql.SqlFormulaColumn)spec.GetExpr(), key);
                if (aliases != null && aliases.ContainsKey((object)key.ToString()))
                {
                    result = aliases.n(key.ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// Emits one comma-separated entry per registered navigation property, with optional inner
        /// options: $select, then $filter, joined by ';' inside parentheses, as in
        /// Orders($select=Id,Total;$filter=Total gt 5). An entry appears when a is set, when it has
        /// options, or when its P flag is true.
        /// </summary>
        private string BuildExpand()
        {
            TextBuilder expandList = new TextBuilder();
            for (int index = 0; index < dcc.W.G(); index++)
            {
                TextBuilder options = new TextBuilder();
                if (dcc.a.G() > index)
                {
                    TextBuilder selectList = dcc.a.G(index);
                    if (selectList.H() > 0)
                    {
                        options.dk(string.Concat("$select=", selectList));
                    }
                }

                if (dcc.E.G() > 0)
                {
                    TextBuilder filterList = dcc.E.G(index);
                    if (filterList.H() > 0)
                    {
                        options.dk(string.Concat(options.H() > 0 ? ";" : "", "$filter=", filterList));
                    }
                }

                if (a || options.H() > 0 || dcc.P.G(index))
                {
                    expandList.dk(expandList.H() > 0 ? "," : "").dk(dcc.W.G(index));
                }

                if (options.H() > 0)
                {
                    expandList.dk("(").dk(options.ToString()).dk(")");
                }
            }

            return expandList.ToString();
        }

        /// <summary>
        /// Outside a mode, keyLookup is given dcd.y() so it can count the key columns; in a mode,
        /// its map is nulled and no key URL can form. From version 4, each expansion's filter
        /// builder is filled first by translating the whole criteria with inExpand true and that
        /// expansion's property as the path. The main pass then runs with inExpand false and the
        /// path dci.
        /// </summary>
        public virtual string Qp(EvdeFen.Sql.SqlQueryStatement statement)
        {
            TextBuilder criteria = new TextBuilder();
            TextBuilder specialFilter = new TextBuilder();
            if (a)
            {
                keyLookup.dcv = null;
            }
            else
            {
                keyLookup.a(dcd.y());
            }

            if (statement.GetCriteria() != null)
            {
                if (odataVersion >= 4d)
                {
                    for (int index = 0; index < dcc.W.G(); index++)
                    {
                        this.H(dcc.E.G(index), null, statement.GetCriteria(), true, null, dcc.W.G(index));
                    }
                }

                X(criteria, specialFilter, statement.GetCriteria(), false, null);
            }

            // A raw EvdeFen.Filter value overrides the built criteria entirely.
            return specialFilter.H() > 0 ? specialFilter.ToString() : criteria.ToString();
        }

        /// <summary>
        /// Runs the same passes as Qp but only reports success: it is false when the top-level
        /// result is Unsupported or when any condition cleared filterSupported. It changes
        /// keyLookup, the dcc filter builders and filterSupported just as Qp does.
        /// </summary>
        public bool Qv(EvdeFen.Sql.SqlQueryStatement statement)
        {
            TextBuilder criteria = new TextBuilder();
            TextBuilder specialFilter = new TextBuilder();
            if (a)
            {
                keyLookup.dcv = null;
            }
            else
            {
                keyLookup.a(dcd.y());
            }

            ODataQueryBuilder.FN result = ODataQueryBuilder.FN.Supported;
            if (statement.GetCriteria() != null)
            {
                if (odataVersion >= 4d)
                {
                    for (int index = 0; index < dcc.W.G(); index++)
                    {
                        this.H(dcc.E.G(index), null, statement.GetCriteria(), true, null, dcc.W.G(index));
                    }
                }

                result = X(criteria, specialFilter, statement.GetCriteria(), false, null);
            }

            return result != ODataQueryBuilder.FN.Unsupported && filterSupported;
        }

        /// <summary>
        /// Translation entry that uses the builder's own navigation path dci.
        /// </summary>
        protected internal virtual ODataQueryBuilder.FN X(TextBuilder builder, TextBuilder specialFilter, EvdeFen.Sql.SqlExpression expression, bool inExpand, gcY<string, string> aliases)
        {
            return this.H(builder, specialFilter, expression, inExpand, aliases, dci);
        }

        /// <summary>
        /// Recursive translator from a SQL condition tree to OData filter text, returning
        /// Supported, Ignored or Unsupported. AND and OR nodes translate each side into a temporary
        /// builder and then combine them. NOT writes a "not " prefix, and bare formulas need dcp.
        /// Comparisons resolve their operands, record key equalities, pick an operator and format
        /// the clause. Ignored and Unsupported conditions both write nothing, but only Unsupported
        /// ones clear filterSupported.
        /// </summary>
        protected internal virtual ODataQueryBuilder.FN H(TextBuilder builder, TextBuilder specialFilter, EvdeFen.Sql.SqlExpression expression, bool inExpand, gcY<string, string> aliases, string navigationPath)
        {
            ODataQueryBuilder.FN result = ODataQueryBuilder.FN.Supported;
            if (expression is EvdeFen.Sql.SqlCondition)
            {
                EvdeFen.Sql.SqlCondition condition = (EvdeFen.Sql.SqlCondition)expression;
                TextBuilder left = new TextBuilder();
                ODataQueryBuilder.FN leftResult = this.H(left, specialFilter, condition.GetLeft(), inExpand, aliases, navigationPath);
                EvdeFen.Sql.SqlLogicalOperator logicOperator = condition.GetLogicOp();
                string separator = "";
                // The separator is chosen from the left side's H() before the right side is
                // translated. An OR nulls keyLookup.dcv, which makes keyLookup.W return an empty
                // string, so no key URL is built.
                if (logicOperator == EvdeFen.Sql.SqlLogicalOperator.And && left.H() > 1)
                {
                    separator = " and ";
                }
                else if (logicOperator == EvdeFen.Sql.SqlLogicalOperator.Or && left.H() > 1)
                {
                    separator = " or ";
                    keyLookup.dcv = null;
                }

                TextBuilder right = new TextBuilder();
                ODataQueryBuilder.FN rightResult = this.H(right, specialFilter, condition.GetRight(), inExpand, aliases, navigationPath);
                TextBuilder combined = new TextBuilder();
                // Each side is kept only when it translated and the running total stays under
                // 1000; otherwise that side turns Unsupported and filterSupported is cleared.
                // Example: with left H() at 600 and right H() at 500, the left is kept and the
                // right dropped, because 600 + 500 is not below 1000.
                if (leftResult != ODataQueryBuilder.FN.Unsupported && left.H() > 0)
                {
                    if (combined.H() + left.H() < 1000)
                    {
                        combined.dk(left);
                    }
                    else
                    {
                        leftResult = ODataQueryBuilder.FN.Unsupported;
                        filterSupported = false;
                    }
                }

                if (rightResult != ODataQueryBuilder.FN.Unsupported && right.H() > 0)
                {
                    if (combined.H() + right.H() < 1000)
                    {
                        if (combined.H() > 0)
                        {
                            combined.dk(separator);
                        }

                        combined.dk(right);
                    }
                    else
                    {
                        rightResult = ODataQueryBuilder.FN.Unsupported;
                        filterSupported = false;
                    }
                }

                // For OR, keeping just one side would return fewer rows than the full condition,
                // so the whole combination is discarded and, being empty, ends as Unsupported
                // below; for AND, the surviving side still only narrows the rows.
                if ((leftResult == ODataQueryBuilder.FN.Unsupported || rightResult == ODataQueryBuilder.FN.Unsupported) && logicOperator == EvdeFen.Sql.SqlLogicalOperator.Or)
                {
                    combined.p(0);
                }

                if ((leftResult == ODataQueryBuilder.FN.Unsupported || rightResult == ODataQueryBuilder.FN.Unsupported) && logicOperator == EvdeFen.Sql.SqlLogicalOperator.And)
                {
                    if (builder.c("not ") == builder.H() - 4)
                    {
                        combined.p(builder.H() - 4);
                    }
                }

                // OR results are parenthesized so an enclosing AND keeps them grouped. An empty
                // combination, or one that would push the output past 1000, makes the node
                // Unsupported.
                if (combined.H() > 0 && combined.H() + builder.H() < 1000)
                {
                    builder.dk(string.Concat(logicOperator == EvdeFen.Sql.SqlLogicalOperator.Or ? "(" : "", combined.ToString(), logicOperator == EvdeFen.Sql.SqlLogicalOperator.Or ? ")" : ""));
                }
                else
                {
                    result = ODataQueryBuilder.FN.Unsupported;
                    filterSupported = false;
                }
            }
            else if (expression is EvdeFen.Sql.SqlConditionNot)
            {
                // NOT also rules out the key URL. When the inner condition is Unsupported,
                // builder.H is called on the span of the four characters of "not ".
                keyLookup.dcv = null;
                builder.dk("not ");
                result = this.H(builder, specialFilter, ((EvdeFen.Sql.SqlConditionNot)expression).GetCondition(), inExpand, aliases, navigationPath);
                if (result == ODataQueryBuilder.FN.Unsupported)
                {
                    builder.H(builder.H() - 4, builder.H());
                }
            }
            else if (expression is EvdeFen.Sql.SqlFormulaColumn)
            {
                // Formula conditions are only translated when dcp is set; without it they are
                // Unsupported.
                if (dcp)
                {
                    keyLookup.dcv = null;
                    ODataQueryBuilder.FA operand = FormulaOperand((EvdeFen.Sql.SqlFormulaColumn)expression, aliases);
                    if (!Bc.EE(operand.T))
                    {
                        builder.dk(operand.T);
                    }
                }
                else
                {
                    result = ODataQueryBuilder.FN.Unsupported;
                }
            }
            else if (expression is EvdeFen.Sql.SqlCriteria)
            {
                // Operands become FA records. Columns are resolved through ColumnOperand, and
                // literals and value lists through OperationHelpers. Formulas go through
                // FormulaOperand, which on the left is also allowed when HAVING aliases are
                // present. A subquery on the right is always Unsupported.
                EvdeFen.Sql.SqlCriteria criteria = (EvdeFen.Sql.SqlCriteria)expression;
                ODataQueryBuilder.FA left = new ODataQueryBuilder.FA();
                ODataQueryBuilder.FA right = new ODataQueryBuilder.FA();
                try
                {
                    if (criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn)
                    {
                        left = ColumnOperand((EvdeFen.Sql.SqlGeneralColumn)criteria.GetLeft());
                    }
                    else if (criteria.GetLeft() is EvdeFen.Sql.SqlValueExpression)
                    {
                        left = (ODataQueryBuilder.FA)OperationHelpers.HH((EvdeFen.Sql.SqlValueExpression)criteria.GetLeft(), new ODataQueryBuilder.FA());
                    }
                    else if (criteria.GetLeft() is EvdeFen.Sql.SqlFormulaColumn)
                    {
                        if (dcp || (aliases != null && aliases.H() > 0))
                        {
                            left = FormulaOperand((EvdeFen.Sql.SqlFormulaColumn)criteria.GetLeft(), aliases);
                        }
                        else
                        {
                            result = ODataQueryBuilder.FN.Unsupported;
                        }
                    }

                    if (criteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn)
                    {
                        right = ColumnOperand((EvdeFen.Sql.SqlGeneralColumn)criteria.GetRight());
                    }
                    else if (criteria.GetRight() is EvdeFen.Sql.SqlValueExpression)
                    {
                        right = (ODataQueryBuilder.FA)OperationHelpers.HH((EvdeFen.Sql.SqlValueExpression)criteria.GetRight(), new ODataQueryBuilder.FA());
                    }
                    else if (criteria.GetRight() is EvdeFen.Sql.SqlFormulaColumn)
                    {
                        if (dcp)
                        {
                            right = FormulaOperand((EvdeFen.Sql.SqlFormulaColumn)criteria.GetRight(), aliases);
                        }
                        else
                        {
                            result = ODataQueryBuilder.FN.Unsupported;
                        }
                    }
                    else if (criteria.GetRight() is EvdeFen.Sql.SqlExpressionList)
                    {
                        right = (ODataQueryBuilder.FA)OperationHelpers.HM((EvdeFen.Sql.SqlExpressionList)criteria.GetRight(), new ODataQueryBuilder.FA());
                    }
                    else if (criteria.GetRight() is EvdeFen.Sql.SqlSubQueryExpression)
                    {
                        result = ODataQueryBuilder.FN.Unsupported;
                    }
                }
                catch (Uz exception)
                {
                    // Only Uz exceptions whose X() equals "SQL Exception" become Unsupported,
                    // which is the text that BuildFunction and ValidateFunction pass to Rjh.T; any
                    // other Uz propagates.
                    keyLookup.dcv = null;
                    if (exception.X().Equals("SQL Exception"))
                    {
                        result = ODataQueryBuilder.FN.Unsupported;
                    }
                    else
                    {
                        throw;
                    }
                }

                // Key URL tracking. An equality between a non-pseudo key column and a literal, on
                // either side, hands the column and literal text to dcv.T and raises C. Any other
                // criterion, or a second equality on the same key, nulls dcv. Example: Id = 5 AND
                // Code = 'A' on a two-key table brings C to 2, equal to dcu.
                if (keyLookup.dcv != null && criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL && criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && left.I != null && left.I.GetIsKey() && left.U != OperationHelpers.MH.Pseudo && criteria.GetRight() is EvdeFen.Sql.SqlValueExpression && !keyLookup.dcv.ContainsKey((object)left.I))
                {
                    keyLookup.dcv.T(left.I, right.T);
                    keyLookup.C += 1;
                }
                else if (keyLookup.dcv != null && criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL && criteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn && right.I != null && right.I.GetIsKey() && right.U != OperationHelpers.MH.Pseudo && criteria.GetLeft() is EvdeFen.Sql.SqlValueExpression && !keyLookup.dcv.ContainsKey((object)right.I))
                {
                    keyLookup.dcv.T(right.I, left.T);
                    keyLookup.C += 1;
                }
                else
                {
                    keyLookup.dcv = null;
                }

                // Filterable means that neither side's column has supportsfilter set false and
                // that, when a collection column is involved, lambdaOperator is not "none".
                bool filterable = (left.I == null || Bc.GetBoolean(left.I.GetExtraInfo("other:supportsfilter"), true))
                    && (right.I == null || Bc.GetBoolean(right.I.GetExtraInfo("other:supportsfilter"), true))
                    && (!right.O && !left.O || !lambdaOperator.Equals("none"));
                if (!filterable)
                {
                    result = ODataQueryBuilder.FN.Unsupported;
                }
                else if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.IN || criteria.GetOperator() == EvdeFen.Sql.ComparisonType.NOT_IN)
                {
                    // IN and NOT IN need right.q present with RF() above 0, while a value list
                    // under any other operator is Unsupported.
                    if (right.q == null || right.q.RF() == 0)
                    {
                        result = ODataQueryBuilder.FN.Unsupported;
                    }
                }
                else if (right.q != null && right.q.RF() > 0)
                {
                    result = ODataQueryBuilder.FN.Unsupported;
                }
                else if (!inExpand && criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL && ((left.U == OperationHelpers.MH.Pseudo && Bc.DY("EvdeFen.Filter", left.T) && right.U == OperationHelpers.MH.String) || (right.U == OperationHelpers.MH.Pseudo && Bc.DY("EvdeFen.Filter", right.T) && left.U == OperationHelpers.MH.String)))
                {
                    // This branch is reached only on the main pass, for an equality between the
                    // EvdeFen.Filter pseudo column and a string literal on either side.
                    // specialFilter receives the literal only when joP.X also accepts the pseudo
                    // name; comparisons with any other pseudo column become Ignored.
                    string pseudoName;
                    string value;
                    if (left.U == OperationHelpers.MH.Pseudo)
                    {
                        pseudoName = left.T;
                        value = right.T;
                    }
                    else
                    {
                        pseudoName = right.T;
                        value = left.T;
                    }

                    if (joP.X(pseudoName, "EvdeFen.Filter"))
                    {
                        specialFilter.p(0);
                        specialFilter.dk(value);
                    }
                }
                else if (left.U == OperationHelpers.MH.Pseudo || right.U == OperationHelpers.MH.Pseudo)
                {
                    result = ODataQueryBuilder.FN.Ignored;
                }

                // operatorName comes from L. skipcriteria, produced by IS or IS NOT with a
                // non-null, non-TRUE value and by unknown operators, always makes the criterion
                // Unsupported.
                string operatorName = this.L(criteria, right.T);
                if (operatorName.Equals("skipcriteria"))
                {
                    result = ODataQueryBuilder.FN.Unsupported;
                }
                else if (customFilterColumns != null && ((criteria.GetLeft() is EvdeFen.Sql.SqlGeneralColumn && customFilterColumns.Contains(((EvdeFen.Sql.SqlGeneralColumn)criteria.GetLeft()).GetColumnName().ToLower())) || (criteria.GetRight() is EvdeFen.Sql.SqlGeneralColumn && customFilterColumns.Contains(((EvdeFen.Sql.SqlGeneralColumn)criteria.GetRight()).GetColumnName().ToLower()))))
                {
                    // D is a hook that returns false here, so listed columns are Unsupported by
                    // default, and an override returning true marks them Ignored.
                    result = this.D(criteria.GetLeft(), criteria.GetOperator(), criteria.GetRight()) ? ODataQueryBuilder.FN.Ignored : ODataQueryBuilder.FN.Unsupported;
                }

                // Navigation handling applies in a mode or whenever a path is given, as on the
                // expansion pass. A column under the path is written with a "path/" prefix on the
                // main pass, but only when dcq is set and either the version is above 2 or J is
                // navigation_single; otherwise the criterion is Unsupported. A column for which HO
                // holds, without a path, becomes Ignored.
                bool hasNavigationPath = !Bc.EE(navigationPath);
                bool onNavigation = false;
                bool isRoot = false;
                if (a || hasNavigationPath)
                {
                    if (left.U == OperationHelpers.MH.Column)
                    {
                        EvdeFen.Sql.ColumnInfo info = dcd.c(((EvdeFen.Sql.SqlGeneralColumn)criteria.GetLeft()).GetColumnName());
                        bool isNavigation = Bc.GetBoolean(info.GetExtraInfo("other:isnavigation"), false);
                        bool supportsSelect = Bc.GetBoolean(info.GetExtraInfo("other:supportsselect"), true);
                        string property = info.GetExtraInfo("other:navproperty");
                        isRoot = TableOperationBase.HO(info);
                        if ((a && !isRoot && hasNavigationPath) || (hasNavigationPath && isNavigation && supportsSelect && navigationPath.Equals(property)))
                        {
                            if (dcq && (odataVersion > 2d || J.Equals("navigation_single")))
                            {
                                onNavigation = true;
                                if (!inExpand)
                                {
                                    left.T = string.Concat(navigationPath, "/", left.T);
                                }
                            }
                            else
                            {
                                result = ODataQueryBuilder.FN.Unsupported;
                            }
                        }
                        else if (isRoot && !hasNavigationPath)
                        {
                            result = ODataQueryBuilder.FN.Ignored;
                        }
                    }

                    if (right.U == OperationHelpers.MH.Column)
                    {
                        EvdeFen.Sql.ColumnInfo info = dcd.c(((EvdeFen.Sql.SqlGeneralColumn)criteria.GetRight()).GetColumnName());
                        bool isNavigation = Bc.GetBoolean(info.GetExtraInfo("other:isnavigation"), false);
                        bool supportsSelect = Bc.GetBoolean(info.GetExtraInfo("other:supportsselect"), true);
                        string property = info.GetExtraInfo("other:navproperty");
                        isRoot = TableOperationBase.HO(info);
                        if ((a && !isRoot && hasNavigationPath) || (hasNavigationPath && isNavigation && supportsSelect && navigationPath.Equals(property)))
                        {
                            if (dcq && (odataVersion > 2d || J.Equals("navigation_single")))
                            {
                                onNavigation = true;
                                if (!inExpand)
                                {
                                    right.T = string.Concat(navigationPath, "/", right.T);
                                }
                            }
                            else
                            {
                                result = ODataQueryBuilder.FN.Unsupported;
                            }
                        }
                        else if (isRoot && !hasNavigationPath)
                        {
                            inExpand = true;
                        }
                    }
                }

                // On the expansion pass, or after the right-hand check set inExpand, anything that
                // did not match the navigation is Ignored, which keeps it out of that expansion's
                // filter.
                if (inExpand && !onNavigation)
                {
                    result = ODataQueryBuilder.FN.Ignored;
                }

                if (result == ODataQueryBuilder.FN.Supported)
                {
                    // The literal type comes from the left operand's internal type, then from the
                    // right's, and otherwise from TableOperationBase.v(8) when either side is a
                    // number or from TableOperationBase.v(16).
                    string dataType = ResolveDataType(left, right);
                    string enumPrefix = "";
                    // For enumeration columns whose internal type contains ".Edm.", an enum prefix
                    // is derived with joP.i after the last '|' and joP.H up to ".Edm.", and it is
                    // passed to c only for string literals.
                    if (left.U == OperationHelpers.MH.Column && left.I != null && Bc.GetBoolean(left.I.GetExtraInfo("other:isenumeration"), false) && left.P.IndexOf(".Edm.") > -1)
                    {
                        enumPrefix = left.P;
                        if (enumPrefix.IndexOf('|') > -1)
                        {
                            enumPrefix = joP.i(enumPrefix, enumPrefix.LastIndexOf('|') + 1);
                        }

                        enumPrefix = joP.H(enumPrefix, 0, enumPrefix.IndexOf(".Edm."));
                    }
                    else if (right.U == OperationHelpers.MH.Column && right.I != null && Bc.GetBoolean(right.I.GetExtraInfo("other:isenumeration"), false) && right.P.IndexOf(".Edm.") > -1)
                    {
                        enumPrefix = right.P;
                        if (enumPrefix.IndexOf('|') > -1)
                        {
                            enumPrefix = joP.i(enumPrefix, enumPrefix.LastIndexOf('|') + 1);
                        }

                        enumPrefix = joP.H(enumPrefix, 0, enumPrefix.IndexOf(".Edm."));
                    }

                    string clause = "";
                    // A column operand whose text is "" writes an empty clause while the result
                    // stays Supported.
                    if ((left.U != OperationHelpers.MH.Column || !left.T.Equals("")) && (right.U != OperationHelpers.MH.Column || !right.T.Equals("")))
                    {
                        // Value lists become a chain of ORed equalities, since each value is
                        // compared separately. Example: Id IN (1, 2) gives "(Id eq 1 or Id eq 2)",
                        // with literals as formatted by c, and NOT IN wraps the same text in
                        // "not(...)".
                        if (right.q != null && right.q.RF() > 0)
                        {
                            TextBuilder values = new TextBuilder();
                            if (left.U == OperationHelpers.MH.String || left.U == OperationHelpers.MH.Number || left.U == OperationHelpers.MH.Date || left.U == OperationHelpers.MH.Guid || left.U == OperationHelpers.MH.Boolean)
                            {
                                left.T = this.c(left.T, dataType, left.U == OperationHelpers.MH.String ? enumPrefix : "");
                            }

                            // The finally block disposes the enumerator even when formatting a
                            // value throws.
                            ListEnumerator<string> items = right.q.Rt();
                            try
                            {
                                while (items.MoveNext())
                                {
                                    string value = this.c(items.get_Current(), dataType, right.U == OperationHelpers.MH.String ? enumPrefix : "");
                                    values.dk(string.Concat(values.H() > 0 ? " or " : "", left.T, " eq ", value));
                                }
                            }
                            finally
                            {
                                if (items != null)
                                {
                                    ((System.IDisposable)items).Dispose();
                                }
                            }

                            if (values.H() > 0)
                            {
                                if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.NOT_IN)
                                {
                                    clause = string.Concat("not(", values.ToString(), ")");
                                }
                                else
                                {
                                    clause = string.Concat("(", values.ToString(), ")");
                                }
                            }
                            else
                            {
                                clause = values.ToString();
                            }
                        }
                        else if (left.O || right.O)
                        {
                            // Collection columns become lambda filters of the form "col/any(x: x
                            // op value)". Only types containing "Edm." or enumerations qualify;
                            // others are Unsupported and throw a Uz when l is set. A literal on
                            // the left is swapped to the right and the comparison mirrored, so 5 <
                            // Tags becomes Tags/any(x: x gt 5).
                            if (dataType.IndexOf("Edm.") == -1 && Bc.EE(enumPrefix))
                            {
                                result = ODataQueryBuilder.FN.Unsupported;
                                if (l)
                                {
                                    throw new Uz("500", "Unable to support filtering on collections of complex types.");
                                }
                            }
                            else
                            {
                                if (left.U != OperationHelpers.MH.Column)
                                {
                                    ODataQueryBuilder.FA swap = right;
                                    right = left;
                                    left = swap;
                                    if (operatorName.Equals("gt"))
                                    {
                                        operatorName = "lt";
                                    }
                                    else if (operatorName.Equals("ge"))
                                    {
                                        operatorName = "le";
                                    }
                                    else if (operatorName.Equals("lt"))
                                    {
                                        operatorName = "gt";
                                    }
                                    else if (operatorName.Equals("le"))
                                    {
                                        operatorName = "ge";
                                    }
                                }

                                // LIKE on a collection becomes an equality after one leading and
                                // one trailing '%' are stripped, so 'abc%' only matches the exact
                                // element abc.
                                if (operatorName.Equals("like"))
                                {
                                    operatorName = "eq";
                                    if (right.U == OperationHelpers.MH.String)
                                    {
                                        string pattern = right.T;
                                        if (pattern.IndexOf('%') == 0)
                                        {
                                            pattern = joP.i(pattern, 1);
                                        }

                                        if (pattern.IndexOf('%') == pattern.Length - 1)
                                        {
                                            pattern = joP.H(pattern, 0, pattern.Length - 1);
                                        }

                                        right.T = pattern;
                                    }
                                }

                                clause = string.Concat(new string[] { left.T, "/", lambdaOperator, "(x: x ", operatorName, " ", this.c(right.T, dataType, right.U == OperationHelpers.MH.String ? enumPrefix : ""), ")" });
                            }
                        }
                        else if (operatorName.Equals("like"))
                        {
                            // Scalar LIKE is handed to BuildLike only when dco is set; without it,
                            // LIKE is Unsupported and disables filtering.
                            if (dco)
                            {
                                if (left.U == OperationHelpers.MH.String || left.U == OperationHelpers.MH.Number || left.U == OperationHelpers.MH.Date || left.U == OperationHelpers.MH.Guid || left.U == OperationHelpers.MH.Boolean)
                                {
                                    left.T = this.c(left.T, dataType, left.U == OperationHelpers.MH.String ? enumPrefix : "");
                                }

                                clause = BuildLike(left.T, right.T);
                            }
                            else
                            {
                                result = ODataQueryBuilder.FN.Unsupported;
                                filterSupported = false;
                            }
                        }
                        else if (operatorName.Equals("booleanformula"))
                        {
                            // IS TRUE and CONTAINS arrive here. An empty right side, or TRUE while
                            // dct is set, leaves the boolean expression on the left alone;
                            // anything else is compared with eq.
                            if (right.T.Equals(""))
                            {
                                clause = left.T;
                            }
                            else if (right.T.Equals("TRUE") && dct)
                            {
                                clause = left.T;
                            }
                            else
                            {
                                if (right.U == OperationHelpers.MH.String || right.U == OperationHelpers.MH.Number || right.U == OperationHelpers.MH.Date || right.U == OperationHelpers.MH.Guid || right.U == OperationHelpers.MH.Boolean)
                                {
                                    right.T = this.c(right.T, dataType, right.U == OperationHelpers.MH.String ? enumPrefix : "");
                                }

                                clause = string.Concat(left.T, " eq ", right.T);
                            }
                        }
                        else
                        {
                            // The default case formats literal operands with c and writes "left op
                            // right", so Price > 10 with a number literal gives "Price gt 10".
                            if (left.U == OperationHelpers.MH.String || left.U == OperationHelpers.MH.Number || left.U == OperationHelpers.MH.Date || left.U == OperationHelpers.MH.Guid || left.U == OperationHelpers.MH.Boolean)
                            {
                                left.T = this.c(left.T, dataType, left.U == OperationHelpers.MH.String ? enumPrefix : "");
                            }

                            if (right.U == OperationHelpers.MH.String || right.U == OperationHelpers.MH.Number || right.U == OperationHelpers.MH.Date || right.U == OperationHelpers.MH.Guid || right.U == OperationHelpers.MH.Boolean)
                            {
                                right.T = this.c(right.T, dataType, right.U == OperationHelpers.MH.String ? enumPrefix : "");
                            }

                            clause = string.Concat(new string[] { left.T, " ", operatorName, " ", right.T });
                        }
                    }

                    // For a navigation_set on the main pass, the clause is wrapped in any() over
                    // the path, so Orders/Total gt 5 becomes Orders/any(Orders: Orders/Total gt
                    // 5).
                    if (hasNavigationPath && !inExpand && dcj.Equals("navigation_set") && !isRoot)
                    {
                        clause = string.Concat(new string[] { navigationPath, "/any(", navigationPath, ": ", clause, ")" });
                    }

                    builder.dk(clause);
                }
            }
            else
            {
                // Any expression type not handled above disables filtering without writing
                // anything.
                filterSupported = false;
            }

            if (result == ODataQueryBuilder.FN.Unsupported)
            {
                filterSupported = false;
            }

            return result;
        }

        /// <summary>
        /// Hook for the columns listed through QQ. Returning false leaves their criteria
        /// Unsupported unless a subclass overrides it.
        /// </summary>
        protected internal virtual bool D(EvdeFen.Sql.SqlExpression left, EvdeFen.Sql.ComparisonType comparison, EvdeFen.Sql.SqlExpression right)
        {
            return false;
        }

        /// <summary>
        /// Maps LIKE by where '%' sits, after doubling single quotes. %x% becomes contains above
        /// version 3 and substringof otherwise, x% becomes startswith, %x becomes endswith, and
        /// anything else an equality. Only a leading and a trailing '%' are interpreted. Example:
        /// Name LIKE 'ab%' gives startswith(Name, 'ab').
        /// </summary>
        private string BuildLike(string column, string pattern)
        {
            string clause;
            string value = pattern.Replace("'", "''");
            if (value.StartsWith("%") && joP.i(value, 1).EndsWith("%"))
            {
                value = joP.H(value, 1, value.Length - 1);
                if (odataVersion > 3d)
                {
                    clause = string.Concat(new string[] { "contains(", column, ",'", value, "')" });
                }
                else
                {
                    clause = string.Concat(new string[] { "substringof('", value, "',", column, ")" });
                }
            }
            else if (value.EndsWith("%"))
            {
                value = joP.H(value, 0, value.Length - 1);
                clause = string.Concat(new string[] { "startswith(", column, ", '", value, "')" });
            }
            else if (value.StartsWith("%"))
            {
                value = joP.i(value, 1);
                clause = string.Concat(new string[] { "endswith(", column, ", '", value, "')" });
            }
            else
            {
                clause = column + " eq '" + value + "'";
            }

            return clause;
        }

        private string ResolveDataType(ODataQueryBuilder.FA left, ODataQueryBuilder.FA right)
        {
            string dataType = left.P;
            if (Bc.EE(dataType))
            {
                dataType = right.P;
            }

            if (Bc.EE(dataType))
            {
                if (right.U == OperationHelpers.MH.Number || left.U == OperationHelpers.MH.Number)
                {
                    dataType = TableOperationBase.v(8);
                }
                else
                {
                    dataType = TableOperationBase.v(16);
                }
            }

            return dataType;
        }

        /// <summary>
        /// IS maps to eq for NULL (value null) and to booleanformula for TRUE, while IS NOT only
        /// supports NULL as ne. IN and NOT IN share "in", and the clause code expands them itself.
        /// </summary>
        protected internal virtual string L(EvdeFen.Sql.SqlCriteria criteria, string value)
        {
            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.EQUAL)
            {
                return "eq";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.NOT_EQUAL)
            {
                return "ne";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.BIGGER)
            {
                return "gt";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL)
            {
                return "ge";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.SMALLER)
            {
                return "lt";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL)
            {
                return "le";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.IS)
            {
                if (value == null)
                {
                    return "eq";
                }

                return value.Equals("TRUE") ? "booleanformula" : "skipcriteria";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.IS_NOT)
            {
                return value == null ? "ne" : "skipcriteria";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.LIKE)
            {
                return "like";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.CONTAINS)
            {
                return "booleanformula";
            }

            if (criteria.GetOperator() == EvdeFen.Sql.ComparisonType.IN || criteria.GetOperator() == EvdeFen.Sql.ComparisonType.NOT_IN)
            {
                return "in";
            }

            return "skipcriteria";
        }

        private ODataQueryBuilder.FA ColumnOperand(EvdeFen.Sql.SqlGeneralColumn column)
        {
            ODataQueryBuilder.FA operand = new ODataQueryBuilder.FA();
            operand.U = OperationHelpers.MH.Column;
            EvdeFen.Sql.ColumnInfo info = OperationHelpers.HO(column.GetColumnName(), dcd);
            operand.I = info;
            operand.O = Bc.GetBoolean(info.GetExtraInfo("other:iscollection"), operand.O);
            operand.P = info.GetExtraInfo("other:internaldatatype");
            string name = info.GetExtraInfo("other:internalcolumnname");
            if (Bc.EE(name))
            {
                name = info.GetColumnName();
            }

            if (name.StartsWith("EvdeFen."))
            {
                operand.U = OperationHelpers.MH.Pseudo;
            }
            else if (name.IndexOf('.') > -1 && !Bc.EE(operand.P) && operand.P.Contains("|"))
            {
                name = name.Replace('.', '/');
            }

            operand.T = name;
            if (IsPseudoColumn(column.GetColumnName()))
            {
                operand.U = OperationHelpers.MH.Pseudo;
            }

            return operand;
        }

        /// <summary>
        /// Non-aggregate formulas are rendered as function calls. Aggregates must match a select
        /// alias through the W key, and otherwise a Uz with code 500 is thrown. P receives the
        /// function's return type, so a literal on the other side is formatted to match.
        /// </summary>
        private ODataQueryBuilder.FA FormulaOperand(EvdeFen.Sql.SqlFormulaColumn formula, gcY<string, string> aliases)
        {
            ODataQueryBuilder.FA operand = new ODataQueryBuilder.FA();
            operand.U = OperationHelpers.MH.Formula;
            if (!p(formula, aggregateFunctions))
            {
                operand.T = FormatFunction(formula);
            }
            else
            {
                TextBuilder key = new TextBuilder();
                W(formula, key);
                if (aliases.ContainsKey((object)key.ToString()))
                {
                    operand.T = aliases.n(key.ToString());
                }
                else
                {
                    throw new Uz("500", "Unable to resolve a match for the Having element " + formula.GetAlias() + ". Value must also be specified in SELECT.");
                }
            }

            operand.P = FunctionReturnType(formula);
            return operand;
        }

        /// <summary>
        /// Joins the resolved group-by columns with commas, each passed through Bc.Eo, and wraps
        /// them in parentheses; unresolved expressions are skipped, and no result at all gives
        /// null.
        /// </summary>
        private static string BuildGroupBy(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> expressions, Wt table, bool option, string navigationPath)
        {
            TextBuilder groupBy = new TextBuilder();
            foreach (EvdeFen.Sql.SqlExpression expression in expressions)
            {
                string name = D(expression, table, option, navigationPath);
                if (!Bc.EE(name))
                {
                    groupBy.dk(groupBy.H() > 0 ? "," : "").dk(Bc.Eo(name));
                }
            }

            if (groupBy.H() > 0)
            {
                return "(" + groupBy.ToString() + ")";
            }

            return null;
        }

        /// <summary>
        /// Only columns that dcd knows resolve; a null qualified name falls back to the SQL column
        /// name, and any other expression yields null.
        /// </summary>
        public static string D(EvdeFen.Sql.SqlExpression expression, Wt table, bool option, string navigationPath)
        {
            if (expression is EvdeFen.Sql.SqlGeneralColumn && table.f(((EvdeFen.Sql.SqlGeneralColumn)expression).GetColumnName()))
            {
                string name = QualifiedColumnName((EvdeFen.Sql.SqlGeneralColumn)expression, table, navigationPath);
                if (name == null)
                {
                    name = ((EvdeFen.Sql.SqlGeneralColumn)expression).GetColumnName();
                }

                return name;
            }

            return null;
        }

        /// <summary>
        /// Runs only with dcl and a HAVING clause. Aggregate references are written as their select
        /// aliases, and the clause is translated with a new special-filter builder, so an
        /// EvdeFen.Filter there has no effect. The text becomes aggregation.S, the last filter of
        /// the apply chain.
        /// </summary>
        private string BuildHaving(EvdeFen.Sql.SqlQueryStatement statement)
        {
            if (!dcl || ((EvdeFen.Sql.SqlSelectStatement)statement).GetHavingClause() == null)
            {
                return null;
            }

            gcY<string, string> aliases = s(statement.GetColumns(), aggregateFunctions);
            TextBuilder key = new TextBuilder();
            foreach (EvdeFen.Sql.SqlColumn column in statement.GetColumns())
            {
                if (column is EvdeFen.Sql.SqlFormulaColumn && p((EvdeFen.Sql.SqlFormulaColumn)column, aggregateFunctions))
                {
                    W(column, key);
                    aliases.T(key.ToString(), column.GetAlias());
                    key.p(0);
                }
            }

            TextBuilder having = new TextBuilder();
            X(having, new TextBuilder(), ((EvdeFen.Sql.SqlSelectStatement)statement).GetHavingClause(), false, aliases);
            return having.ToString();
        }

        /// <summary>
        /// Maps each aggregate column's W key to its alias; plain and non-aggregate columns are
        /// left out.
        /// </summary>
        public static gcY<string, string> s(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns, string[] functions)
        {
            gcY<string, string> aliases = new gcY<string, string>();
            TextBuilder key = new TextBuilder();
            foreach (EvdeFen.Sql.SqlColumn column in columns)
            {
                if (column is EvdeFen.Sql.SqlFormulaColumn && p((EvdeFen.Sql.SqlFormulaColumn)column, functions))
                {
                    W(column, key);
                    aliases.T(key.ToString(), column.GetAlias());
                    key.p(0);
                }
            }

            return aliases;
        }

        /// <summary>
        /// Builds a structural key from the column name followed, for each argument in order, by
        /// '_' and that argument's own key or literal text. Assuming GetColumnName returns the
        /// function names as written, SUM(Amount) gives SUM_Amount and COUNT(DISTINCT(Id)) gives
        /// COUNT_DISTINCT_Id.
        /// </summary>
        public static void W(EvdeFen.Sql.SqlColumn column, TextBuilder key)
        {
            key.dk(column.GetColumnName());
            if (column is EvdeFen.Sql.SqlFormulaColumn)
            {
                foreach (EvdeFen.Sql.SqlExpression parameter in ((EvdeFen.Sql.SqlFormulaColumn)column).GetParameters())
                {
                    key.dk("_");
                    if (parameter is EvdeFen.Sql.SqlColumn)
                    {
                        W((EvdeFen.Sql.SqlColumn)parameter, key);
                    }
                    else if (parameter is EvdeFen.Sql.SqlValueExpression)
                    {
                        key.dk(((EvdeFen.Sql.SqlValueExpression)parameter).GetParameterValueAsString());
                    }
                }
            }
        }

        private string FormatFunction(EvdeFen.Sql.SqlFormulaColumn formula)
        {
            return BuildFunction(new TextBuilder(), formula);
        }

        /// <summary>
        /// Maps the name first, then checks the argument count against ArgumentTypes. A
        /// one-argument count such as COUNT(Id) is written as count() with its argument dropped,
        /// and any other excess throws "SQL Exception". contains and substringof swap their two
        /// arguments when the name was remapped, because the two OData functions take them in
        /// opposite order. A three-argument expr is written as infix arithmetic, and the name expr
        /// itself is never written.
        /// </summary>
        private string BuildFunction(TextBuilder builder, EvdeFen.Sql.SqlFormulaColumn formula)
        {
            string name = MapFunctionName(formula.GetColumnName());
            string[] argumentTypes = ArgumentTypes(name);
            if (formula.GetParameters().Size() > argumentTypes.Length)
            {
                if (Bc.DY(name, "count") && formula.GetParameters().Size() == 1)
                {
                    builder.dk(!name.Equals("expr") ? name : "").dk("(");
                    builder.dk(")");
                    return builder.ToString();
                }

                throw Rjh.T("SQL Exception", "The function {0} has too many inputs. Input a maximum of {1} inputs.", new object[] { formula.GetColumnName(), argumentTypes.Length });
            }

            builder.dk(!name.Equals("expr") ? name : "").dk("(");
            if (formula.GetParameters().Size() == 2 && ((name.Equals("contains") && Bc.DY("substringof", formula.GetColumnName())) || (name.Equals("substringof") && Bc.DY("contains", formula.GetColumnName()))))
            {
                AppendArgument(formula.GetParameters().Get(1), argumentTypes[1], builder);
                builder.dk(", ");
                AppendArgument(formula.GetParameters().Get(0), argumentTypes[0], builder);
            }
            else if (formula.GetParameters().Size() == 3 && name.Equals("expr"))
            {
                AppendArithmetic(builder, formula, formula.GetParameters().Get(1), formula.GetParameters().Get(0), formula.GetParameters().Get(2));
            }
            else
            {
                for (int index = 0; index < formula.GetParameters().Size(); index++)
                {
                    if (index > 0)
                    {
                        builder.dk(", ");
                    }

                    AppendArgument(formula.GetParameters().Get(index), argumentTypes[index], builder);
                }
            }

            builder.dk(")");
            return builder.ToString();
        }

        /// <summary>
        /// Nested functions recurse, and columns use the name qualified by dci. Literals are
        /// formatted by c for the expected type, except in a "datatype" slot (cast, isof), where
        /// EdmTypeNames.X supplies a type name. A criterion inside a function goes through X with a
        /// null special-filter builder.
        /// </summary>
        private void AppendArgument(EvdeFen.Sql.SqlExpression expression, string type, TextBuilder builder)
        {
            if (expression is EvdeFen.Sql.SqlFormulaColumn)
            {
                builder.dk(FormatFunction((EvdeFen.Sql.SqlFormulaColumn)expression));
            }
            else if (expression is EvdeFen.Sql.SqlGeneralColumn)
            {
                builder.dk(QualifiedColumnName((EvdeFen.Sql.SqlGeneralColumn)expression, dcd, dci));
            }
            else if (expression is EvdeFen.Sql.SqlValueExpression)
            {
                string value = ((EvdeFen.Sql.SqlValueExpression)expression).GetParameterValueAsString();
                if (type.Equals("datatype"))
                {
                    value = EdmTypeNames.X(value);
                    builder.dk(value);
                }
                else
                {
                    builder.dk(this.c(value, type, ""));
                }
            }
            else if (expression is EvdeFen.Sql.SqlCriteria)
            {
                X(builder, null, expression, false, null);
            }
        }

        /// <summary>
        /// Normalizes to OData aggregate names: avg becomes average; a top-level count with no
        /// argument, or with one plain column or literal, becomes $count; distinct under a count
        /// parent, or count over distinct, becomes countdistinct. The result is lowered, so
        /// SUM(Amount) gives sum.
        /// </summary>
        private static string AggregateName(EvdeFen.Sql.SqlFormulaColumn formula, EvdeFen.Sql.SqlFormulaColumn parent)
        {
            string name = formula.GetColumnName();
            if (Bc.DY(formula.GetColumnName(), "avg"))
            {
                name = "average";
            }
            else if (parent == null && Bc.DY(formula.GetColumnName(), "count") && (formula.GetParameters().Size() == 0 || (formula.GetParameters().Size() == 1 && (formula.GetParameters().Get(0) is EvdeFen.Sql.SqlGeneralColumn || formula.GetParameters().Get(0) is EvdeFen.Sql.SqlValueExpression))))
            {
                name = "$count";
            }
            else if (Bc.DY(formula.GetColumnName(), "distinct") && parent != null && Bc.DY("count", parent.GetColumnName()))
            {
                name = "countdistinct";
            }
            else if (Bc.DY("count", formula.GetColumnName()) && formula.GetParameters().Size() == 1 && formula.GetParameters().Get(0) is EvdeFen.Sql.SqlFormulaColumn && Bc.DY("distinct", ((EvdeFen.Sql.SqlFormulaColumn)formula.GetParameters().Get(0)).GetColumnName()))
            {
                name = "countdistinct";
            }

            return name.ToLower();
        }

        /// <summary>
        /// Throws for names outside I, then maps SQL names to OData ones: contains and substringof
        /// follow the version (substringof below 4, contains from 4), charindex becomes indexof,
        /// len becomes length, and lower and upper become tolower and toupper.
        /// </summary>
        private string MapFunctionName(string name)
        {
            name = ValidateFunction(name, true);
            if (odataVersion < 4d)
            {
                if (name.Equals("contains"))
                {
                    name = "substringof";
                }
            }
            else if (name.Equals("substringof"))
            {
                name = "contains";
            }

            if (name.Equals("charindex"))
            {
                name = "indexof";
            }
            else if (name.Equals("len"))
            {
                name = "length";
            }
            else if (name.Equals("lower"))
            {
                name = "tolower";
            }
            else if (name.Equals("upper"))
            {
                name = "toupper";
            }

            return name;
        }

        /// <summary>
        /// Lowers the name and looks it up in I. An unknown name throws when throwIfUnknown is set
        /// and otherwise returns "", which y treats as not recognized.
        /// </summary>
        private static string ValidateFunction(string name, bool throwIfUnknown)
        {
            name = name.ToLower();
            bool found = false;
            foreach (string function in I)
            {
                if (Bc.DY(function, name))
                {
                    found = true;
                    break;
                }
            }

            if (!found && throwIfUnknown)
            {
                throw Rjh.T("SQL Exception", "The function {0} is not a recognized OData function.", new object[] { name });
            }

            return found ? name : "";
        }

        /// <summary>
        /// Expected argument types per function, used both to cap the argument count and to format
        /// literal arguments. Date parts expect datetimeoffset from version 4 and datetime below.
        /// Unlisted functions, aggregates included, get an empty array, so BuildFunction throws for
        /// any argument except a single one to count.
        /// </summary>
        private string[] ArgumentTypes(string name)
        {
            name = name.ToLower();
            if (name.Equals("now") || name.Equals("maxdatetime") || name.Equals("mindatetime"))
            {
                return new string[0];
            }

            if (name.Equals("length") || name.Equals("tolower") || name.Equals("toupper") || name.Equals("trim") || name.Equals("len"))
            {
                return new string[] { "edm.string" };
            }

            if (name.Equals("substringof") || name.Equals("startswith") || name.Equals("indexof") || name.Equals("endswith") || name.Equals("contains") || name.Equals("concat") || name.Equals("charindex"))
            {
                return new string[] { "edm.string", "edm.string" };
            }

            if (name.Equals("replace"))
            {
                return new string[] { "edm.string", "edm.string", "edm.string" };
            }

            if (name.Equals("substring"))
            {
                return new string[] { "edm.string", "edm.int", "edm.int" };
            }

            if (name.Equals("day") || name.Equals("hour") || name.Equals("minute") || name.Equals("month") || name.Equals("second") || name.Equals("year") || name.Equals("fractionalseconds") || name.Equals("totaloffsetminutes") || name.Equals("date") || name.Equals("time"))
            {
                if (odataVersion >= 4d)
                {
                    return new string[] { "edm.datetimeoffset" };
                }

                return new string[] { "edm.datetime" };
            }

            if (name.Equals("round") || name.Equals("floor") || name.Equals("ceiling"))
            {
                return new string[] { "edm.double" };
            }

            if (name.Equals("isof") || name.Equals("cast"))
            {
                return new string[] { "expression", "datatype" };
            }

            if (name.Equals("totalseconds"))
            {
                return new string[] { "edm.duration" };
            }

            if (name.Equals("geo.distance") || name.Equals("geo.intersects"))
            {
                return new string[] { "edm.geometrypoint", "edm.geometrypoint" };
            }

            if (name.Equals("geo.length"))
            {
                return new string[] { "edm.geometrylinestring" };
            }

            if (name.Equals("expr"))
            {
                return new string[] { "edm.double", "edm.string", "edm.double" };
            }

            return new string[0];
        }

        /// <summary>
        /// Gives the type used to format literals compared with a function, defaulting to
        /// edm.string. round, floor and ceiling take their argument's type, but only double or
        /// decimal survive, so ROUND(Qty) over an Edm.Int32 column gives edm.double. cast takes its
        /// target type from the second argument.
        /// </summary>
        private string FunctionReturnType(EvdeFen.Sql.SqlFormulaColumn formula)
        {
            string name = formula.GetColumnName();
            name = name.ToLower();
            string type = "edm.string";
            if (name.Equals("substringof") || name.Equals("endswith") || name.Equals("startswith") || name.Equals("isof") || name.Equals("contains") || name.Equals("geo.intersects"))
            {
                type = "edm.boolean";
            }
            else if (name.Equals("length") || name.Equals("indexof") || name.Equals("day") || name.Equals("hour") || name.Equals("minute") || name.Equals("month") || name.Equals("second") || name.Equals("year") || name.Equals("totaloffsetminutes") || name.Equals("charindex") || name.Equals("len"))
            {
                type = "edm.int";
            }
            else if (name.Equals("replace") || name.Equals("substring") || name.Equals("tolower") || name.Equals("toupper") || name.Equals("trim") || name.Equals("concat"))
            {
                type = "edm.string";
            }
            else if (name.Equals("totalseconds") || name.Equals("fractionalseconds"))
            {
                type = "edm.decimal";
            }
            else if (name.Equals("geo.distance") || name.Equals("geo.length"))
            {
                type = "edm.double";
            }
            else if (name.Equals("date"))
            {
                type = "edm.date";
            }
            else if (name.Equals("now") || name.Equals("maxdatetime") || name.Equals("mindatetime"))
            {
                type = "edm.datetimeoffset";
            }
            else if (name.Equals("time"))
            {
                type = "edm.timeofday";
            }
            else if (name.Equals("round") || name.Equals("floor") || name.Equals("ceiling"))
            {
                if (formula.GetParameters().Size() > 0 && formula.GetParameters().Get(0) is EvdeFen.Sql.SqlGeneralColumn)
                {
                    type = ColumnDataType(((EvdeFen.Sql.SqlGeneralColumn)formula.GetParameters().Get(0)).GetColumnName());
                }
                else if (formula.GetParameters().Size() > 0 && formula.GetParameters().Get(0) is EvdeFen.Sql.SqlFormulaColumn)
                {
                    type = FunctionReturnType((EvdeFen.Sql.SqlFormulaColumn)formula.GetParameters().Get(0));
                }

                type = type.ToLower();
                if (!type.Equals("edm.double") && !type.Equals("edm.decimal"))
                {
                    type = "edm.double";
                }
            }
            else if (name.Equals("expr"))
            {
                type = ExpressionReturnType(formula);
            }
            else if (name.Equals("avg") || name.Equals("min") || name.Equals("max") || name.Equals("sum") || name.Equals("count"))
            {
                type = AggregateReturnType(formula);
            }
            else if (name.Equals("cast") && formula.GetParameters().Size() == 2 && formula.GetParameters().Get(1) is EvdeFen.Sql.SqlValueExpression)
            {
                type = EdmTypeNames.X(((EvdeFen.Sql.SqlValueExpression)formula.GetParameters().Get(1)).GetParameterValueAsString());
                type = type.ToLower();
            }

            return type;
        }

        /// <summary>
        /// count stays edm.int. min, max, sum and avg take the first argument's type, after which
        /// sum widens non-floating types to edm.int64 and avg turns them into edm.double; SUM over
        /// an Edm.Int32 column therefore gives edm.int64.
        /// </summary>
        private string AggregateReturnType(EvdeFen.Sql.SqlFormulaColumn formula)
        {
            string type = "edm.int";
            if (!Bc.DY(formula.GetColumnName(), "count") && (Bc.DY("min", formula.GetColumnName()) || Bc.DY("max", formula.GetColumnName()) || Bc.DY("sum", formula.GetColumnName()) || Bc.DY("avg", formula.GetColumnName())))
            {
                if (formula.GetParameters().Size() > 0)
                {
                    EvdeFen.Sql.SqlExpression parameter = formula.GetParameters().Get(0);
                    if (parameter is EvdeFen.Sql.SqlFormulaColumn)
                    {
                        type = FunctionReturnType((EvdeFen.Sql.SqlFormulaColumn)parameter);
                    }
                    else if (parameter is EvdeFen.Sql.SqlGeneralColumn)
                    {
                        type = ColumnDataType(((EvdeFen.Sql.SqlGeneralColumn)parameter).GetColumnName());
                    }
                    else if (parameter is EvdeFen.Sql.SqlValueExpression)
                    {
                        type = EdmTypeNames.a(((EvdeFen.Sql.SqlValueExpression)parameter).GetParameterDataType());
                    }
                }

                if (Bc.DY("sum", formula.GetColumnName()))
                {
                    if (!Bc.DY(type, "edm.double") && !Bc.DY(type, "edm.decimal"))
                    {
                        type = "edm.int64";
                    }
                }
                else if (Bc.DY("avg", formula.GetColumnName()))
                {
                    if (!Bc.DY(type, "edm.double") && !Bc.DY(type, "edm.decimal"))
                    {
                        type = "edm.double";
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// All literal formatting goes through ODataLiterals.O with the version, enum prefix and
        /// configured formats, so the setters must run before translation.
        /// </summary>
        protected internal virtual string c(string value, string type, string enumPrefix)
        {
            return ODataLiterals.O(type, value, odataVersion, enumPrefix, dcm, dateFormat, dateTimeFormat, dateTimeOffsetFormat, dck, false, dcn);
        }

        private bool IsPseudoColumn(string name)
        {
            bool isPseudo = false;
            if (dcd.f(name))
            {
                isPseudo = Bc.GetBoolean(dcd.c(name).GetExtraInfo("IsPseudoColumn"), isPseudo);
            }

            return isPseudo;
        }

        /// <summary>
        /// Keeps pseudo columns out of $select. The extra-info key read here is the lower-case
        /// "ispseudocolumn", while H and IsPseudoColumn read "IsPseudoColumn".
        /// </summary>
        protected internal virtual bool tV(string name)
        {
            string internalName = HM(name, dcd);
            // Columns whose internal name starts with "EvdeFen." are pseudo columns and never
            // reach the service.
            if (internalName.StartsWith("EvdeFen."))
            {
                return true;
            }

            return dcd.f(name) && Bc.GetBoolean(dcd.c(name).GetExtraInfo("ispseudocolumn"), false);
        }

        private string ColumnDataType(string name)
        {
            string type = "";
            EvdeFen.Sql.ColumnInfo info = OperationHelpers.HO(name, dcd);
            if (info != null)
            {
                type = InternalDataType(info);
            }

            return type;
        }

        private string InternalDataType(EvdeFen.Sql.ColumnInfo info)
        {
            string type = "";
            if (info != null)
            {
                type = info.GetExtraInfo("other:internaldatatype");
            }

            return type;
        }

        /// <summary>
        /// Returns the internal name from TableOperationBase.HH when OperationHelpers.HO finds
        /// metadata; otherwise the name comes back unchanged.
        /// </summary>
        protected internal static string HM(string name, Wt table)
        {
            string internalName = name;
            EvdeFen.Sql.ColumnInfo info = OperationHelpers.HO(name, table);
            if (info != null)
            {
                internalName = TableOperationBase.HH(info);
            }

            return internalName;
        }

        /// <summary>
        /// The navigation path is prefixed unless it is empty or TableOperationBase.HO holds for
        /// the column. With '|' in the internal type, every dot becomes '/', so path Orders and
        /// name Ship.City give Orders/Ship/City.
        /// </summary>
        private static string QualifiedColumnName(EvdeFen.Sql.SqlGeneralColumn column, Wt table, string navigationPath)
        {
            string name;
            EvdeFen.Sql.ColumnInfo info = OperationHelpers.HO(column.GetColumnName(), table);
            if (Bc.EE(navigationPath))
            {
                name = HM(column.GetColumnName(), table);
            }
            else if (TableOperationBase.HO(info))
            {
                name = HM(column.GetColumnName(), table);
            }
            else
            {
                name = navigationPath + "/" + HM(column.GetColumnName(), table);
            }

            if (info != null && !Bc.EE(info.GetExtraInfo("other:internaldatatype")) && info.GetExtraInfo("other:internaldatatype").Contains("|"))
            {
                return name.Replace('.', '/');
            }

            return name;
        }

        /// <summary>
        /// Values rejected by Bc.EE are skipped, and transformations are separated by '/', as in
        /// groupby((Name))/filter(Total gt 5).
        /// </summary>
        private static void AppendTransformation(TextBuilder builder, string name, string value)
        {
            if (!Bc.EE(value))
            {
                builder.dk(builder.H() > 0 ? "/" : "").dk(name).dk("(").dk(value).dk(")");
            }
        }

        /// <summary>
        /// expr arguments arrive as operator, left, right and are written as "left op right", with
        /// the symbol mapped to add, sub, mul, div or mod. Operand types are aligned first, so a
        /// literal next to a typed column is formatted for that column's type; expr('*', Price, 2)
        /// gives "Price mul 2".
        /// </summary>
        private void AppendArithmetic(TextBuilder builder, EvdeFen.Sql.SqlFormulaColumn formula, EvdeFen.Sql.SqlExpression left, EvdeFen.Sql.SqlExpression operatorExpression, EvdeFen.Sql.SqlExpression right)
        {
            string operatorName = OperatorName(operatorExpression);
            ODataQueryBuilder.FF leftType = OperandType(left, "edm.double");
            ODataQueryBuilder.FF rightType = OperandType(right, "edm.double");
            AlignTypes(leftType, rightType);
            AppendArgument(left, leftType.m, builder);
            builder.dk(" ").dk(operatorName).dk(" ");
            AppendArgument(right, rightType.m, builder);
        }

        /// <summary>
        /// Only when exactly one side has a fixed type (q true) is the other side's type recomputed
        /// by EdmTypeNames.y from both; when both or neither are fixed, nothing changes.
        /// </summary>
        private void AlignTypes(ODataQueryBuilder.FF left, ODataQueryBuilder.FF right)
        {
            if (!left.q && right.q)
            {
                left.m = EdmTypeNames.y(left.m, right.m);
            }
            else if (left.q && !right.q)
            {
                right.m = EdmTypeNames.y(left.m, right.m);
            }
        }

        /// <summary>
        /// round, floor, ceiling and expr adapt their type to their inputs; every other function
        /// counts as having a fixed return type.
        /// </summary>
        private static bool HasFixedType(EvdeFen.Sql.SqlFormulaColumn formula)
        {
            return !Bc.DY(formula.GetColumnName(), "round") && !Bc.DY(formula.GetColumnName(), "floor") && !Bc.DY(formula.GetColumnName(), "ceiling") && !Bc.DY(formula.GetColumnName(), "expr");
        }

        private string ExpressionReturnType(EvdeFen.Sql.SqlFormulaColumn formula)
        {
            ODataQueryBuilder.FF leftType = null;
            string operatorName = null;
            ODataQueryBuilder.FF rightType = null;
            if (formula.GetParameters().Size() >= 1)
            {
                operatorName = OperatorName(formula.GetParameters().Get(0));
            }

            if (formula.GetParameters().Size() >= 2)
            {
                leftType = OperandType(formula.GetParameters().Get(1), "edm.double");
            }

            if (formula.GetParameters().Size() >= 3)
            {
                rightType = OperandType(formula.GetParameters().Get(2), "edm.double");
            }

            return ArithmeticResultType(leftType, operatorName, rightType);
        }

        /// <summary>
        /// Result type for expr. add and sub keep the shared type, or else the fixed side's. mul
        /// and div prefer a side that is Edm.Double or Edm.Decimal; for two integers, div gives
        /// Edm.Double while mul asks EdmTypeNames.y. mod gives Edm.Int32 when the left side is
        /// floating and the left type otherwise. Missing operands or operator give Edm.Double, so
        /// Int32 div Int32 yields Edm.Double.
        /// </summary>
        private string ArithmeticResultType(ODataQueryBuilder.FF left, string operatorName, ODataQueryBuilder.FF right)
        {
            string type = "Edm.Double";
            if (left != null && right != null && operatorName != null)
            {
                if (operatorName.Equals("add") || operatorName.Equals("sub"))
                {
                    if (Bc.DY(left.m, right.m))
                    {
                        type = left.m;
                    }
                    else if (left.q)
                    {
                        type = left.m;
                    }
                    else
                    {
                        type = right.m;
                    }
                }
                else if (operatorName.Equals("mul"))
                {
                    if (Bc.DY(left.m, "Edm.Double") || Bc.DY(left.m, "Edm.Decimal"))
                    {
                        if (Bc.DY(left.m, right.m))
                        {
                            type = left.m;
                        }
                        else if (Bc.DY(right.m, "Edm.Double") || Bc.DY(right.m, "Edm.Decimal"))
                        {
                            if (left.q)
                            {
                                type = left.m;
                            }
                            else if (right.q)
                            {
                                type = right.m;
                            }
                            else
                            {
                                type = "Edm.Double";
                            }
                        }
                    }
                    else if (Bc.DY(right.m, "Edm.Double") || Bc.DY(right.m, "Edm.Decimal"))
                    {
                        type = right.m;
                    }
                    else
                    {
                        type = EdmTypeNames.y(left.m, right.m);
                    }
                }
                else if (operatorName.Equals("div"))
                {
                    if (Bc.DY(left.m, "Edm.Double") || Bc.DY(left.m, "Edm.Decimal"))
                    {
                        if (Bc.DY(left.m, right.m))
                        {
                            type = left.m;
                        }
                        else if (Bc.DY(right.m, "Edm.Double") || Bc.DY(right.m, "Edm.Decimal"))
                        {
                            if (left.q)
                            {
                                type = left.m;
                            }
                            else if (right.q)
                            {
                                type = right.m;
                            }
                            else
                            {
                                type = "Edm.Double";
                            }
                        }
                    }
                    else if (Bc.DY(right.m, "Edm.Double") || Bc.DY(right.m, "Edm.Decimal"))
                    {
                        type = right.m;
                    }
                    else
                    {
                        type = "Edm.Double";
                    }
                }
                else if (operatorName.Equals("mod"))
                {
                    if (Bc.DY(left.m, "Edm.Double") || Bc.DY(left.m, "Edm.Decimal"))
                    {
                        type = "Edm.Int32";
                    }
                    else
                    {
                        type = left.m;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Any symbol other than the five arithmetic ones, and any non-literal operator expression,
        /// gives null.
        /// </summary>
        private string OperatorName(EvdeFen.Sql.SqlExpression expression)
        {
            string name = null;
            if (expression is EvdeFen.Sql.SqlValueExpression)
            {
                string symbol = ((EvdeFen.Sql.SqlValueExpression)expression).GetParameterValueAsString();
                if (symbol.Equals("*"))
                {
                    name = "mul";
                }
                else if (symbol.Equals("/"))
                {
                    name = "div";
                }
                else if (symbol.Equals("%"))
                {
                    name = "mod";
                }
                else if (symbol.Equals("+"))
                {
                    name = "add";
                }
                else if (symbol.Equals("-"))
                {
                    name = "sub";
                }
            }

            return name;
        }

        /// <summary>
        /// Columns count as fixed-typed, literals as adaptable, and functions as HasFixedType
        /// decides; wildcards and other expressions give null, which ArithmeticResultType treats as
        /// a missing operand.
        /// </summary>
        private ODataQueryBuilder.FF OperandType(EvdeFen.Sql.SqlExpression expression, string defaultType)
        {
            ODataQueryBuilder.FF type = null;
            if (expression is EvdeFen.Sql.SqlFormulaColumn)
            {
                type = new ODataQueryBuilder.FF();
                type.m = FunctionReturnType((EvdeFen.Sql.SqlFormulaColumn)expression);
                type.q = HasFixedType((EvdeFen.Sql.SqlFormulaColumn)expression);
            }
            else if (expression is EvdeFen.Sql.SqlGeneralColumn && !(expression is EvdeFen.Sql.SqlWildcardColumn))
            {
                type = new ODataQueryBuilder.FF();
                type.m = ColumnDataType(((EvdeFen.Sql.SqlGeneralColumn)expression).GetColumnName());
                type.q = true;
            }
            else if (expression is EvdeFen.Sql.SqlValueExpression)
            {
                type = new ODataQueryBuilder.FF();
                type.m = EdmTypeNames.a(((EvdeFen.Sql.SqlValueExpression)expression).GetParameterDataType());
                type.q = false;
            }

            return type;
        }

        /// <summary>
        /// Compared numerically throughout: the tests used are below 4, from 4, above 3 and above
        /// 2.
        /// </summary>
        private double odataVersion = 3d;

        private string lambdaOperator = "any";

        private string dateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss";

        private string dateTimeOffsetFormat = "yyyy-MM-dd'T'HH:mm:ss.fffzzz";

        private string dateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Compared with "ExpandAll" and "UseStar" in tu; the empty default matches neither branch.
        /// </summary>
        protected internal string dby = "";

        private string selectClause = "";

        private string filterClause = "";

        private string orderByClause = "";

        private string expandClause = "";

        /// <summary>
        /// Parallel lists indexed alike: W holds navigation property names, a the select builders,
        /// E the filter builders and P the emit flags. tu adds to all four together.
        /// </summary>
        protected internal ODataQueryBuilder.FE dcc = new ODataQueryBuilder.FE();

        /// <summary>
        /// The list that p, AppendAggregate and HasAggregates match normalized aggregate names
        /// against.
        /// </summary>
        private string[] aggregateFunctions = jzh.m;

        private ODataQueryBuilder.Fk countMode = ODataQueryBuilder.Fk.None;

        /// <summary>
        /// Null until n is called; translation dereferences it directly.
        /// </summary>
        protected internal Wt dcd = null;

        /// <summary>
        /// Null means no column is routed to the D hook.
        /// </summary>
        private gBj<string> customFilterColumns = null;

        private ODataQueryBuilder.FB aggregation = new ODataQueryBuilder.FB();

        /// <summary>
        /// Created once per builder, so its key count and collected equalities persist across
        /// calls.
        /// </summary>
        private ODataQueryBuilder.FL keyLookup = new ODataQueryBuilder.FL();

        private bool filterSupported = true;

        /// <summary>
        /// Navigation path for a mode and for qualifying column names; an empty value means no
        /// path.
        /// </summary>
        protected internal string dci = "";

        /// <summary>
        /// Compared with "navigation_set" to wrap filter clauses in any() and, through O, to drop
        /// sorting.
        /// </summary>
        protected internal string dcj = "";

        /// <summary>
        /// The value "navigation_single" permits filters on navigation columns even at version 2
        /// and below.
        /// </summary>
        protected internal string J = "";

        protected internal string dck = null;

        protected internal bool dcl = false;

        protected internal bool j = false;

        protected internal bool dcm = false;

        protected internal bool a = false;

        protected internal bool dcn = false;

        protected internal bool l = false;

        protected internal bool dco = true;

        protected internal bool dcp = false;

        /// <summary>
        /// Must stay true for any filter on a navigation column to be written.
        /// </summary>
        protected internal bool dcq = true;

        protected internal bool dcr = false;

        protected internal bool dcs = true;

        protected internal bool dct = false;

        public ODataQueryBuilder()
        {
        }

        /// <summary>
        /// Upper-case names of recognized functions, matched through Bc.DY. COUNT is the only
        /// aggregate listed, so the other aggregates are not recognized by y or ValidateFunction.
        /// </summary>
        public static string[] I = new string[] { "CAST", "CEILING", "CHARINDEX", "CONCAT", "CONTAINS", "COUNT", "DATE", "DAY", "ENDSWITH", "EXPR", "FLOOR", "FRACTIONALSECONDS", "GEO.DISTANCE", "GEO.INTERSECTS", "GEO.LENGTH", "HOUR", "INDEXOF", "ISOF", "LEN", "LENGTH", "LOWER", "MAXDATETIME", "MINDATETIME", "MINUTE", "MONTH", "NOW", "REPLACE", "ROUND", "SECOND", "STARTSWITH", "SUBSTRING", "SUBSTRINGOF", "TIME", "TRIM", "TOLOWER", "TOTALOFFSETMINUTES", "TOTALSECONDS", "TOUPPER", "UPPER", "YEAR" };

        internal sealed class FA : CriterionOperand
        {
            public string P = "";

            public bool O = false;

            public FA()
            {
            }
        }

        /// <summary>
        /// The lists are only appended to, except a, which tu clears when the whole table is
        /// selected.
        /// </summary>
        protected internal sealed class FE
        {
            public LevelList<bool> P = new LevelList<bool>();

            public LevelList<string> W = new LevelList<string>();

            public LevelList<TextBuilder> a = new LevelList<TextBuilder>();

            public LevelList<TextBuilder> E = new LevelList<TextBuilder>();

            public FE()
            {
            }
        }

        /// <summary>
        /// Type of an arithmetic operand: m is the type name, and q tells whether that type is
        /// fixed (columns and most functions) or adaptable (literals).
        /// </summary>
        internal sealed class FF
        {
            public string m = null;

            public bool q = false;

            public FF()
            {
            }
        }

        /// <summary>
        /// Pieces of the $apply chain: V the compute list, m the WHERE filter, u the groupby, E the
        /// aggregate list and S the HAVING filter.
        /// </summary>
        protected internal sealed class FB
        {
            /// <summary>
            /// True only when V, m, u and S are all null; the aggregate list E is not checked.
            /// </summary>
            public bool p()
            {
                return V == null && m == null && u == null && S == null;
            }

            public string E = null;

            public string V = null;

            public string m = null;

            public string u = null;

            public string S = null;

            public FB()
            {
            }
        }

        /// <summary>
        /// Gathers what a direct entity URL needs: dcu is the number of real key columns, C the
        /// number of key equalities seen, and dcv the literal text per key column, nulled once a
        /// URL is ruled out.
        /// </summary>
        public sealed class FL
        {
            /// <summary>
            /// Counts keys only while dcu is 0, so later calls keep the first count; a table
            /// without keys leaves dcu at 0, and since W also requires dcv's H() above 0, no URL
            /// ever forms.
            /// </summary>
            public void a(EvdeFen.Sql.ColumnInfo[] columns)
            {
                if (dcu != 0)
                {
                    return;
                }

                foreach (EvdeFen.Sql.ColumnInfo column in columns)
                {
                    // Keys mapped to internal EvdeFen. names are pseudo columns and cannot appear
                    // in a key segment.
                    if (column.GetIsKey() && (Bc.EE(column.GetExtraInfo("other:internalcolumnname")) || !column.GetExtraInfo("other:internalcolumnname").StartsWith("EvdeFen.")))
                    {
                        dcu++;
                    }
                }
            }

            /// <summary>
            /// Writes entity(value) for a single key, or entity(k1=v1,k2=v2) when dcv's H(), dcu
            /// and C all agree; otherwise the result is empty. The entity URL defaults to the
            /// service URL and table name joined by one '/'. Composite pairs follow map order or,
            /// with sortKeys, ordinal order of the Bc.Eo-processed pairs, so Code=... comes before
            /// Id=....
            /// </summary>
            public string W(string serviceUrl, string tableName, string entityUrl, string formatOption, double version, bool formatFlag, string dateFormat, string dateTimeFormat, string dateTimeOffsetFormat, bool sortKeys)
            {
                if (Bc.EE(entityUrl))
                {
                    entityUrl = serviceUrl + (serviceUrl.EndsWith("/") ? "" : "/") + tableName;
                }

                TextBuilder url = new TextBuilder();
                if (dcv != null && dcv.H() > 0 && dcv.H() == dcu && dcu == C)
                {
                    string[] pairs = null;
                    if (sortKeys)
                    {
                        pairs = new string[dcv.H()];
                    }

                    int count = 0;
                    url.dk(entityUrl).dk("(");
                    FixedListEnumerator keys = dcv.p();
                    bool first = true;
                    while (keys.dB())
                    {
                        EvdeFen.Sql.ColumnInfo column = (EvdeFen.Sql.ColumnInfo)keys.dg();
                        string dataType = column.GetExtraInfo("other:internaldatatype");
                        string name = column.GetExtraInfo("other:internalcolumnname");
                        if (Bc.EE(name))
                        {
                            name = column.GetColumnName();
                        }

                        if (Bc.EE(dataType))
                        {
                            dataType = EdmTypeNames.a(column.GetDataType());
                        }

                        if (dcv.H() > 1)
                        {
                            if (!sortKeys)
                            {
                                url.dk(first ? "" : ",").dk(name).dk("=").dk(ODataLiterals.g(dataType, dcv.n(column), version, "", formatFlag, dateFormat, dateTimeFormat, dateTimeOffsetFormat, formatOption, true));
                            }
                            else
                            {
                                pairs[count++] = Bc.Eo(name) + "=" + ODataLiterals.g(dataType, dcv.n(column), version, "", formatFlag, dateFormat, dateTimeFormat, dateTimeOffsetFormat, formatOption, true);
                            }
                        }
                        else
                        {
                            url.dk(ODataLiterals.g(dataType, dcv.n(column), version, "", formatFlag, dateFormat, dateTimeFormat, dateTimeOffsetFormat, formatOption, true));
                        }

                        first = false;
                    }

                    if (sortKeys)
                    {
                        System.Array.Sort<string>(pairs, System.StringComparer.Ordinal);
                        for (int index = 0; index < pairs.Length; index++)
                        {
                            if (pairs[index] != null)
                            {
                                url.dk(index > 0 ? "," : "").dk(pairs[index]);
                            }
                        }
                    }

                    url.dk(")");
                }

                return url.ToString();
            }

            /// <summary>
            /// Compared with dcv's H() and C in W, so every key column must be matched exactly
            /// once.
            /// </summary>
            public int dcu = 0;

            public int C = 0;

            public gcY<EvdeFen.Sql.ColumnInfo, string> dcv = new gcY<EvdeFen.Sql.ColumnInfo, string>();

            public FL()
            {
            }
        }
    }
}

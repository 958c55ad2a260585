/*
 * Turns the WHERE criteria of a parsed SQL statement into HTTP request parts on an RSBItem, using
 * per-column metadata from a ColumnSet. RequestBuilder walks the criteria in its constructor and
 * resolves each operand pair with TableLookup. AddFilter then asks a ColumnRuleSet which request
 * names the column's other:filter rule gives for the operator, formatting the value by any
 * other:format rule. Braced names become path parameters, "header-" names headers, and others
 * query parameters. The constructor also applies info:default values, records pseudocolumn values
 * and writes the selected columns. The Write methods and ExpandUri copy the collected state onto
 * the item, and Reset clears it.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using RsbE = RSSBus.RSBException;
using RsbC = RSSBus.RSBContext;
using SQL = EvdeFen.Sql;
using RSB = RSSBus;
using RSSBus;
using EvdeFen.Sql;
using StatementType = EvdeFen.Sql.StatementType;
namespace SharePointConnector
{
    internal class RuleBase { }

    /// <summary>
    /// Holds one column's other:format string and a formatter chosen from the column's data type
    /// number.
    /// </summary>
    internal sealed class ValueFormatterRule : RuleBase
    {
        private string st;
        private int dbType;
        private IValueFormatter format;

        internal ValueFormatterRule(string formatString, int dbtype)
        {
            st = formatString;
            dbType = dbtype;
            init();
        }

        /// <summary>
        /// Type numbers 5 and 6 use TextFormatter and 3 uses AlternateFormatter. Any other number
        /// raises while the rule is built, so a column with other:format on another type fails as
        /// soon as ColumnRuleSet loads it.
        /// </summary>
        private void init()
        {
            switch (dbType)
            {
                case 5:
                    format = new TextFormatter();
                    break;
                case 6:
                    format = new TextFormatter();
                    break;
                case 3:
                    format = new AlternateFormatter();
                    break;
                default:
                    throw new RSBException("HttpadoUtils", "Unsupported formatter for data type number " + StringUtil.xg(dbType));
            }
        }

        public string Format(string coeString)
        {
            string[] args;
            string retString;


            // The format string is passed to the formatter as the only element of the argument
            // array.
            string[] tmp =
            {
                st
            }

            ;
            args = tmp;
            retString = format.Format( coeString, args);
            return retString;
        }

    }

    /// <summary>
    /// Parses an other:filter string into request parameter names, each with the SQL operators it
    /// accepts. Entries are split by ";", a name from its operators by ":", and operators by ",".
    /// For example "p1:&lt;,&lt;=;p2" gives p1 with "&lt;" and "&lt;=", and p2 with the default
    /// "=", as "p2:" would.
    /// </summary>
    internal sealed class ParamFilterRule : RuleBase
    {
        private StringMap<string, string[]> operators = new StringMap<string, string[]>();
        internal ParamFilterRule(string filterString)
        {
            string[] processed ;
            string[] curVals;
            string[] values;
            processed = filterString.Split(';');
            for (int i = 0; i < processed.Length; i++)
            {
                curVals = processed[i].Split(':');
                // if no criteria are given, assume
                // equality for the filter parameter.
                if (curVals.Length == 1 || (curVals.Length == 2 && StringUtil.IsNullOrEmpty(curVals[1])))
                {
                    values = new string[] 
                    {
                        "="
                    }

                    ;
                }
                // if the operators were provided, use them
                else
                {
                    // Only the text after the first ":" is used; anything after a second ":" is
                    // dropped.
                    values = curVals[1].Split(',');
                }

                // make sure the parameter name appears only once
                if (operators.ContainsKey(curVals[0]))
                {
                    throw new RSBException("HttpadoUtils", "other:filter must contain a single instance of a query parameter name. If multiple operations map to that name, separate them by commas. e.g other:filter=\"param:<,<=\"");
                }
                operators.Wu(curVals[0], values);

            }
        }

        /// <summary>
        /// A name is added once for each of its operators for which StringSlicer.b(operator,
        /// checkString) is true, so a name can appear more than once. With no match the result is
        /// an empty list, not null.
        /// </summary>
        public ArnPairList<string> GetMatchingParams(string checkString)
        {
            ArnPairList<string> results = new ArnPairList<string>();
            string cmp;
            foreach ( string s in operators.g())
            {
                string[] values = operators.X(s);
                for (int i = 0; i < values.Length; i++)
                {
                    cmp = values[i];
                    if (StringSlicer.b(cmp, checkString))
                    {
                        results.Add(s);
                    }
                }

            }
            return results;


        }
    }

    /// <summary>
    /// <para>This class holds filter and format rules for each
    /// column in an SQL statement.</para>
    /// </summary>
    internal sealed class ColumnRuleSet : RuleBase
    {
        /// <summary>
        /// Both maps are keyed by column name, and only the first rule seen for a column is kept,
        /// because LoadRules checks ContainsKey.
        /// </summary>
        private StringMap<string, ParamFilterRule> filters = new StringMap<string, ParamFilterRule>();
        private StringMap<string, ValueFormatterRule> formats = new StringMap<string, ValueFormatterRule>();
        public ColumnRuleSet(SQL.ColumnInfo mdd)
        {
            Load(mdd);
        }
        public void Reset()
        {
            filters.Clear();
            formats.Clear();
        }
        public void AddColumn(SQL.ColumnInfo mdd)
        {
            Load(mdd);
        }
        /// <summary>
        /// AddFilter's guard uses this to skip a default for a column whose filter rule is already
        /// loaded.
        /// </summary>
        public bool HasFilter(SQL.ColumnInfo mdd)
        {
            string s;
            s = mdd.GetColumnName();
            return filters.ContainsKey(s);
        }
        /// <summary>
        /// null means the column has no other:filter rule; an empty list means it has one that
        /// names nothing for this operator. AddFilter treats both as no request parameter.
        /// </summary>
        public ArnPairList<string> GetFilteredValues(string property, string checkString)
        {
            if (filters.ContainsKey(property))
            {
                return filters.X(property).GetMatchingParams(checkString);
            }
            return null;
        }
        /// <summary>
        /// Without an other:format rule the value comes back unchanged.
        /// </summary>
        public string FormatValue(string property, string valueString)
        {
            if (formats.ContainsKey(property))
            {
                return formats.X(property).Format(valueString);
            }
            return valueString;
        }
        private void Load(SQL.ColumnInfo mdd)
        {
            LoadRules(mdd);
        }
        /// <summary>
        /// Loading a column again leaves its earlier rules in place, so calling AddColumn for every
        /// filter is harmless.
        /// </summary>
        private void LoadRules(SQL.ColumnInfo mdd)
        {
            string column = mdd.GetColumnName();
            string content;

            if (!StringUtil.IsNullOrEmpty(mdd.GetExtraInfo("other:filter")))
            {
                content = mdd.GetExtraInfo("other:filter");
                if (!filters.ContainsKey(column))
                {
                    filters.Wu(column, new ParamFilterRule(content));
                }
            }
            if (!StringUtil.IsNullOrEmpty(mdd.GetExtraInfo("other:format")))
            {
                content = mdd.GetExtraInfo("other:format");
                if (!formats.ContainsKey(column))
                {
                    formats.Wu(column, new ValueFormatterRule(content, mdd.GetDataType()));
                }
            }


        }
    }

    internal sealed class SelectedColumnsWriter
    {

        /// <summary>
        /// Runs only when the item has a non-empty selectedcolumns attribute, whose value becomes
        /// the paramname# written at the end. Each selected column contributes its other:apiname,
        /// or its column name when that is empty, e.g. Id (apiname "ID") and Title give "ID,Title".
        /// A name is skipped when StringUtil.ww(columnNames, apiName, false) is true.
        /// </summary>
        internal static 
        void WriteSelectedColumns(RSBItem columns, ColumnSet ti, EvdeFen.Sql.SqlStatement sqlu)
        {
            if (!StringUtil.IsNullOrEmpty(columns.GetAttr("selectedcolumns")))
            {
                var columnsSelected = sqlu.GetColumns();
                string columnNames = "";
                var columnList = columns.GetAttr("selectedcolumns");
                if ( columnList.Length < 1)
                {
                    throw new RSBException("HttpAdoUtils", "selectedcolumns the api name of query parameter input for specifying selected columns.");
                }

                foreach (SQL.SqlColumn colSelected in columnsSelected)
                {
                    var columnName = colSelected.GetColumnName();
                    ColumnInfo c = ti.t(columnName);
                    string apiName = "";
                    if (!StringUtil.IsNullOrEmpty(c.GetExtraInfo("other:apiname")))
                    {
                        apiName = c.GetExtraInfo("other:apiname");
                    }
                    else
                    {
                        apiName = columnName;
                    }

                    if (StringUtil.IsNullOrEmpty(columnNames))
                    {
                        
                        columnNames += apiName;
                    }
                    else
                    {
                        if (!StringUtil.ww(columnNames, apiName, false))
                            columnNames = columnNames + "," + apiName;
                    }

                }

                columns.SetAttr("paramname#", columnList);
                columns.SetAttr("paramvalue#", columnNames);
            }


        }
    }
    /// <summary>
    /// Collects path parameters, headers, query parameters and reflected elements for one statement
    /// and one input item. The criteria are processed only in the constructor; WriteQueryParams,
    /// WriteHeaders and ExpandUri only copy the collected state onto an item.
    /// </summary>
    internal sealed class RequestBuilder
    {

        private ColumnSet columnSet;
        StatementType statementType;
        private EvdeFen.Sql.SqlStatement statement;
        RSBItem inputItem;

        /// <summary>
        /// Keyed by the whole placeholder including braces, e.g. "{siteid}", which is also the form
        /// ExpandUri looks up.
        /// </summary>
        StringMap<string, string> pathParams = null;
        /// <summary>
        /// Keyed by the filter name with its "header-" prefix left off.
        /// </summary>
        StringMap<string, string> headers = null;
        /// <summary>
        /// Created on first use; keys are StringUtil.Yp of a pseudocolumn's name.
        /// </summary>
        StringMap<string, string> reflectedElements = null;
        /// <summary>
        /// Created by the first AddFilter call from that call's column, then extended one column at
        /// a time.
        /// </summary>
        ColumnRuleSet rules = null;
        /// <summary>
        /// A list rather than a map, so one name can carry several values.
        /// </summary>
        StringList<NameValuePair> queryParams = new StringList<NameValuePair>();

        public RequestBuilder(EvdeFen.Sql.SqlStatement sqlu, ColumnSet ti, EvdeFen.Sql.StatementType ct, RSB.RSBItem inputRow)
        {
            statement = sqlu;
            statementType = ct;
            columnSet = ti;
            inputItem = inputRow;
            // When ProcessCriteria returns false, for example on an OR or an unsupported operator,
            // the query parameters gathered so far are dropped; path parameters and headers
            // already gathered stay.
            if (!ProcessCriteria(sqlu.GetCriteria()))
            {
                queryParams.Clear();
            }
            // Defaults run after the criteria so that a criterion on the same column takes
            // precedence. Its filter rule is already loaded, which trips the guard in AddFilter,
            // and its pseudocolumn value is already in reflectedElements.
            ApplyDefaults(inputRow, ti);
            WriteReflectedElements(inputRow);
            SelectedColumnsWriter.WriteSelectedColumns(inputRow, ti, sqlu);
        }
        /// <summary>
        /// rules is emptied but kept, so a later AddFilter goes through AddColumn rather than
        /// creating a new ColumnRuleSet.
        /// </summary>
        public void Reset()
        {
            queryParams.Clear();
            if (rules != null)
            {
                rules.Reset();
            }
            if (pathParams != null)
            {
                pathParams.Clear();
            }
            if (headers != null)
            {
                headers.Clear();
            }
            if (this.reflectedElements != null)
            {
                this.reflectedElements.Clear();
            }

        }
        public string GetPathParam(string rc)
        {
            if (pathParams != null && pathParams.ContainsKey(rc))
            {
                return pathParams.X(rc);
            }
            return null;
        }
        /// <summary>
        /// For each column with an info:default value that also has an other:filter rule: the
        /// default is added as an "=" filter when the item has no attribute of that column's name,
        /// or when that attribute equals the default. A differing attribute adds nothing here. A
        /// pseudocolumn also gets the default as a reflected element unless a criterion has already
        /// set one.
        /// </summary>
        private void  ApplyDefaults(RSB.RSBItem item, ColumnSet cp)
        {
            SQL.ColumnInfo tmv;
            string value;
            string filterValue;
            string pVal;
            string pKey;
            // default values: properties mapped onto info:default
            SQL.ColumnInfo[] cols = cp.n();
            for ( int k = 0; k < cols.Length; k++ ) {
                tmv = cols[k];
                if (tmv != null) {
                    value = tmv.GetExtraInfo("info:default");
                    if (!StringUtil.IsNullOrEmpty(value)) {
                        if (!StringUtil.IsNullOrEmpty(tmv.GetExtraInfo("other:filter"))) {
                            filterValue = tmv.GetColumnName();
                            pVal = item.GetAttr(filterValue);
                            if (pVal == null) {
                                AddFilter(tmv, "=", value, true);
                            } else if (pVal.Equals(value)) {
                                AddFilter(tmv, "=", pVal, true);
                            }
                        }
                        if (StringUtil.ToBool(tmv.GetExtraInfo("other:pseudocolumn"), false)) {

                            pKey = StringUtil.Yp(tmv.GetColumnName());
                            if (this.reflectedElements == null) {
                                this.reflectedElements = new StringMap<string, string>();
                            }
                            if (!this.reflectedElements.ContainsKey(pKey)) {
                                this.reflectedElements.Wu(pKey, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs in the constructor, so these pairs reach the item even when SuppressFilter skips
        /// query parameters and headers.
        /// </summary>
        private void WriteReflectedElements(RSBItem item)
        {
            if (this.reflectedElements != null)
            {
                foreach (string key in this.reflectedElements.g())
                {
                    item.SetAttr("reflectedelementname#", key);
                    item.SetAttr("reflectedelementvalue#", this.reflectedElements.X(key));
                }
            }
        }

        /// <summary>
        /// Builds the single value sent for a list operand. mA receives the delimiter only before
        /// the second and later items, so a one-item list has no delimiter.
        /// </summary>
        private string JoinValues(StringList<string> enumerableParameterSet, string delimiter)
        {
            var i = 0;
            var commaSeparatedGetValues = new PathBuilder();
            foreach (string str in enumerableParameterSet)
            {
                if (i == 0)
                {
                    commaSeparatedGetValues.mA(str);
                }
                else
                {
                    commaSeparatedGetValues.mA(delimiter);
                    commaSeparatedGetValues.mA(str);
                }

                i++;
            }
            return commaSeparatedGetValues.ToString();
        }

        /// <summary>
        /// Records the value of an "=" criterion on a column marked other:pseudocolumn, keyed by
        /// StringUtil.Yp of its name. Other operators are ignored. An exception in this step is
        /// caught and dropped, leaving reflectedElements without that entry.
        /// </summary>
        private void CapturePseudoColumn(SQL.ColumnInfo query, ResolvedValue side, SqlCriteria content)
        {
            string op;
            string columnRef;
            if (query != null)
            {
                try
                {
                    if (StringUtil.ToBool(query.GetExtraInfo("other:pseudocolumn"), false))
                    {
                        op = content.GetOperatorAsString();
                        if (op.Equals("="))
                        {
                            columnRef = StringUtil.Yp(query.GetColumnName());
                            if (this.reflectedElements == null)
                            {
                                this.reflectedElements = new StringMap<string, string>();

                            }
                            this.reflectedElements.Wu(columnRef, side.jH());

                        }
                    }
                }
                catch ( System.Exception) 
                {
                    
                }
            }
        }

        /// <summary>
        /// Serves ExpandUri's missing-parameter message. It returns the first column whose trimmed
        /// other:filter contains "{original}" either at its end or followed by ":=" once spaces are
        /// removed. So "{siteid}" or "{siteid} : =" match, but "{siteid}:&lt;" does not, and only
        /// the first occurrence in each filter is checked. Otherwise a column named like original,
        /// ignoring case, makes original the answer; with neither, an RSBException names the
        /// placeholder.
        /// </summary>
        private string FindColumnForParam(ColumnSet SQLU, string original)
        {
            bool foundCriterion = false;
            var matchStr = "{" + original + "}";
            var origLength = matchStr.Length;
            SQL.ColumnInfo Tm;
            string extra;
            int matchPos;
            string match;
            ColumnInfo[] columns;
            columns = SQLU.n();
            for (int i = 0; i < columns.Length; i++)
            {
                Tm = columns[i];
                extra = StringUtil.IfEmpty(Tm.GetExtraInfo("other:filter"), "");
                if (!StringUtil.IsNullOrEmpty(extra))
                {
                    extra = extra.Trim();
                    if (extra.Contains(matchStr))
                    {
                        matchPos = extra.IndexOf(matchStr);
                        if ( extra.Length == matchPos + origLength ||  StringSlicer.P(extra, matchPos + origLength).Replace(" ", "").StartsWith(":="))
                        {

                            match = Tm.GetColumnName();
                            return match;
                        }
                    }
                }
                if (StringUtil.EqualsIgnoreCase(original, Tm.GetColumnName()))
                {
                    foundCriterion = true;
                }

            }
            // fall back
            if (foundCriterion)
            {
                match = original;
            }
            else
            {
                throw new RSB.RSBException("Httpadoutils", "No column mapping found for " + matchStr);
            }
            return match;
        }

        /// <summary>
        /// Returns false when the request cannot carry the whole clause. An AND needs both sides
        /// true and skips the right side once the left is false. Any other logical operator returns
        /// false without visiting either side. A NOT visits its condition for its filters, then
        /// returns true. A comparison returns false only for an operator IsSupportedOperator
        /// rejects. An expression of none of these types, null included, returns true.
        /// </summary>
        private bool ProcessCriteria(SQL.SqlExpression ep)
        {
            bool hasSql = true;
            SQL.SqlCondition sqlc;
            SQL.ColumnInfo tmv = null;

            if (ep is SQL.SqlCondition)
            {
                sqlc = (SQL.SqlCondition)ep;
                if (sqlc.GetLogicOp().Equals(SqlLogicalOperator.And))
                {
                    return ProcessCriteria(sqlc.GetLeft()) && ProcessCriteria(sqlc.GetRight());
                }
                return false;
            }
            else if (ep is SQL.SqlConditionNot)
            {
                ProcessCriteria(((SQL.SqlConditionNot)ep).GetCondition());
            }
            else if (ep is SQL.SqlCriteria)
            {
                SQL.SqlCriteria cr = (SQL.SqlCriteria)ep;
                var op = cr.GetOperator();
                if (!IsSupportedOperator(op))
                {
                    return false;
                }
                string queryValue = null;
                string queryValueString = null;
                string delimiter = null;
                ResolvedValue leftQuery = new ResolvedValue();
                ResolvedValue rightQuery = new ResolvedValue();

                // When TableLookup.K reports false, the comparison adds nothing but still counts
                // as carried.
                if (!TableLookup.K( cr, leftQuery, rightQuery, this.columnSet, op, ""))
                {
                    return true;
                }
                // The two branches mirror each other: the operand whose R is Form or It supplies
                // the name passed to TableLookup.J, and the other operand supplies the value. When
                // both or neither qualify, nothing is added and true is returned.
                if (leftQuery.R == TableLookup.OperandKind.Form | leftQuery.R == TableLookup.OperandKind.It)
                {
                    if (rightQuery.R == TableLookup.OperandKind.Form | rightQuery.R == TableLookup.OperandKind.It)
                    {
                        return true;
                    }
                    queryValueString = leftQuery.I;
                    tmv = TableLookup.J(queryValueString, this.columnSet);
                    CapturePseudoColumn(tmv, rightQuery, cr);

                    // An operand whose R is tE is expanded through jA(). Its items are joined by
                    // the column's inDelimiter, "," when that is unset. The value "multi" instead
                    // adds one filter per item and sets hasSql false, so no joined criterion
                    // follows.
                    if ((rightQuery).R == TableLookup.OperandKind.tE)
                    {
                        delimiter = StringUtil.IfEmpty(tmv.GetExtraInfo("inDelimiter"), ",");
                        if (delimiter.Equals("multi"))
                        {
                            var op2 = cr.GetOperatorAsString();
                            SQL.ColumnInfo tmv2 = tmv;
                            foreach(string vp in (rightQuery).jA())
                            {
                                {
                                    // set up multiple parameters
                                    AddFilter(tmv2, op2, vp, false);
                                }
                            }
                            hasSql = false;
                        }
                        else
                        {
                            queryValue = JoinValues((rightQuery).jA(), delimiter);
                        }
                    }
                    else
                    {
                        queryValue = (rightQuery).I;
                    }
                }
                else
                {
                    if (!(rightQuery.R == TableLookup.OperandKind.Form | rightQuery.R == TableLookup.OperandKind.It))
                    {
                        return true;
                    }
                    queryValueString = rightQuery.I;
                    tmv = TableLookup.J(queryValueString, this.columnSet);
                    CapturePseudoColumn(tmv, leftQuery, cr);
                    if ((leftQuery).R == TableLookup.OperandKind.tE)
                    {
                        delimiter = StringUtil.IfEmpty(tmv.GetExtraInfo("inDelimiter"), ",");
                        if (delimiter.Equals("multi"))
                        {
                            var op2 = cr.GetOperatorAsString();
                            SQL.ColumnInfo tmv2 = tmv;
                            foreach (string vp in (leftQuery).jA())
                            {
                                {
                                    // set up multiple parameters
                                    AddFilter(tmv2, op2, vp, false);
                                }

                            }
                            hasSql = false;
                        }
                        else
                        {
                            queryValue = JoinValues((leftQuery).jA(), delimiter);
                        }
                    }
                    else
                    {
                        queryValue = (leftQuery).I;
                    }
                }


                // hasSql is false only after the "multi" case, whose filters were already added
                // one by one.
                if (hasSql)
                {
                    var nextOp = cr.GetOperatorAsString();
                    AddCriterion(tmv, nextOp, queryValue);
                }
            }
            return true;
        }
        private void AddCriterion(SQL.ColumnInfo tmv, string nextOp, string queryValue)
        {
            AddFilter(tmv, nextOp, queryValue, false);
        }
        /// <summary>
        /// guard is true only for defaults, and then a column whose filter rule is already loaded
        /// is skipped. The operator is looked up in the column's other:filter rule and the value
        /// formatted by its other:format rule. Each matching name goes to pathParams when wrapped
        /// in braces, to headers when it starts with "header-", and to queryParams otherwise. A
        /// column with no filter rule, or none naming this operator, adds nothing.
        /// </summary>
        private void AddFilter(SQL.ColumnInfo tmv, string nextOp, string queryValue, bool guard)
        {
            ArnPairList<string> sqlop;

            if (rules == null)
            {
                rules = new ColumnRuleSet(tmv);
            }
            else
            {
                if (guard)
                {
                    if (rules.HasFilter(tmv))
                    {
                        // don't reload if we've seen it.
                        return;
                    }
                }
                rules.AddColumn(tmv);
            }
            // SQL "!=" is looked up as "<>", so a filter string lists "<>" for inequality, e.g.
            // "p:<>".
            if (nextOp.Equals("!="))
            {
                nextOp = "<>";
            }
            sqlop = rules.GetFilteredValues(tmv.GetColumnName(), nextOp);
            // reset the queryValue based on the format rules
            queryValue = rules.FormatValue(tmv.GetColumnName(), queryValue);
            if (sqlop != null && sqlop.U() > 0)
            {
                foreach (string token in sqlop)
                {
                    if (token.StartsWith("{") && token.EndsWith("}"))
                    {
                        if (pathParams == null)
                        {
                            pathParams = new StringMap<string, string>();
                        }

                        pathParams.Wu(token, queryValue);
                    }
                    else if (token.StartsWith("header-"))
                    {
                        if (headers == null)
                        {
                            headers = new StringMap<string, string>();
                        }

                        // 7 is the length of the "header-" prefix.
                        headers.Wu(StringSlicer.P(token, 7), queryValue);
                    }
                    else
                    {
                        queryParams.Add(new NameValuePair(token, queryValue));
                    }
                }
            }
        }
        /// <summary>
        /// An operator outside this list makes ProcessCriteria return false for that comparison,
        /// and an AND passes that upward to the constructor.
        /// </summary>
        private static bool IsSupportedOperator(SQL.ComparisonType compOp)
        {
            switch (compOp)
            {
                case ComparisonType.BIGGER:
                case ComparisonType.LIKE:

                case ComparisonType.IN:
                case ComparisonType.NOT_IN:
                case ComparisonType.SMALLER:
                case ComparisonType.BIGGER_EQUAL:
                case ComparisonType.IS_NOT:
                case ComparisonType.IS:
                case ComparisonType.SMALLER_EQUAL:
                case ComparisonType.EQUAL:
                case ComparisonType.NOT_EQUAL:

                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Pairs are written in the order AddFilter added them; a name repeats when several
        /// criteria or a "multi" list map to it.
        /// </summary>
        public void WriteQueryParams(RSBItem item)
        {
            NameValuePair useElement;
            foreach (NameValuePair useElement_loopVariable in queryParams)
            {
                useElement = useElement_loopVariable;
                item.SetAttr("paramname#", useElement.P);
                item.SetAttr("paramvalue#", useElement.o);
            }
        }

        public void WriteHeaders(RSBItem item)
        {
            // Nothing is written when no filter produced a header.
            if (this.headers != null)
            {
                foreach (string key in this.headers.g())
                {
                    item.SetAttr("header:name#", key);
                    item.SetAttr("header:value#", this.headers.X(key));
                }
            }
        }

        // Replaces the {name} placeholders in each uri with the bound values.
        public void ExpandUri(RSBItem item, ColumnSet SQLU)
        {
            string uri = "";
            // The non-greedy match makes "/{a}/{b}" yield two placeholders, not one spanning both.
            Regex pattern = new Regex( "(\\{.*?\\})");
            string unsubstUse;
            string unsubstOrig;
            string bindVal;
            // Each value of the "uri" attribute is expanded on its own and written back at its
            // index j.
            for (int j = 0; j < item.GetAttrCount("uri"); j++)
            {
                uri = item.GetAttr("uri", j);
                MatchCollection matches = pattern.Matches(uri);
                foreach (Match match in matches)
                {
                    unsubstOrig = match.ToString();
                    unsubstUse = StringSlicer.F(unsubstOrig, 1, unsubstOrig.Length - 1);
                    // An empty "{}" match, length 2, is rejected before any lookup.
                    if (unsubstOrig.Length == 2)
                    {
                        throw new RSBException("HttpAdoUtils", "Invalid URI: cannot contain empty braces {}");
                    }
                    try
                    {

                        // A value bound from criteria or defaults, looked up with its braces,
                        // comes first; otherwise the item attribute named unsubstUse is used when
                        // it is non-empty.
                        bindVal = GetPathParam(unsubstOrig);
                        if (bindVal != null)
                        {
                            // String.Replace changes every occurrence of this placeholder, so a
                            // repeated placeholder is filled in one step.
                            uri = uri.Replace(unsubstOrig, StringUtil.xh(bindVal));
                        }
                        else
                        {
                            if (!StringUtil.IsNullOrEmpty(item.GetAttr(unsubstUse)))
                            {
                                uri = uri.Replace(unsubstOrig, StringUtil.xh(item.GetAttr(unsubstUse)));
                            }
                            else
                            {
                                // With neither source the call raises; FindColumnForParam puts a
                                // column name in the message, and raises its own error when no
                                // column maps to the name.
                                throw new RSBException("HttpAdoUtils", "The parameter " + FindColumnForParam(SQLU, unsubstUse) + " is required to be set for this operation.");
                            }
                        }
                    }
                    catch (System.Exception rsbE)
                    {
                        // Every exception from this block, including the ones raised just above,
                        // is raised again as an RSBException with the same message.
                        throw new RSBException("HttpAdoUtils", rsbE.Message, rsbE);
                    }

                }
                item.SetAttr("uri", uri, j);
            }
        }
    }
}

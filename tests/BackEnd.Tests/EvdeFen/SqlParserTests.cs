using System;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.Engine
{
    public class SqlParserTests
    {
        /// <summary>
        /// Checks that writing is stable: text written once, read and written again, must not
        /// change.
        /// </summary>
        private static string RoundTrip(string sql)
        {
            SqlParser parser = SqlParser.Parse(sql);
            string written = parser.ToString();
            // What the engine writes must read back to the same tree, so writing it again gives the same text.
            Assert.Equal(written, SqlParser.Parse(written).ToString());
            return written;
        }

        [Fact]
        public void Select_WithJoinsCriteriaGroupingAndPaging_IsReadAndWrittenBack()
        {
            // The input leaves out AS before c. The expected text below shows the writer adding
            // it.
            string sql = "SELECT a.Id, COUNT(*) AS n FROM Orders AS a INNER JOIN Customers c ON a.CustomerId = c.Id "
                + "WHERE a.Total > 10 AND (c.Name LIKE 'A%' OR c.Region NOT IN ('N', 'S')) AND a.Deleted IS NULL "
                + "AND a.Placed BETWEEN '2020-01-01' AND '2021-01-01' GROUP BY a.Id HAVING COUNT(*) > 1 ORDER BY n DESC LIMIT 10 OFFSET 5";
            SqlParser parser = SqlParser.Parse(sql);

            Assert.Equal(StatementType.SELECT, parser.GetStatementType());
            Assert.Equal(StatementType.Select, parser.GetStatementType());
            SqlQueryStatement select = parser.GetSelect();
            SqlTable orders = select.GetTable();
            Assert.Equal("Orders", orders.GetName());
            Assert.Equal("a", orders.GetAlias());
            // The join hangs off the first table, which holds both the join type and the joined
            // table.
            Assert.Equal(JoinType.INNER, orders.GetJoin().GetJoinType());
            Assert.Equal("c", orders.GetJoin().GetTable().GetAlias());
            Assert.True(select.IsJoinQuery());
            Assert.Equal("a", ((SqlGeneralColumn)select.GetColumns().Get(0)).GetTableName());
            Assert.True(((SqlFormulaColumn)select.GetColumns().Get(1)).IsAggregate());
            Assert.Equal("n", select.GetColumns().Get(1).GetAlias());
            Assert.Equal(SortOrder.Desc, select.GetOrderBy().Get(0).GetOrder());
            Assert.Equal(10, select.GetLimit());
            Assert.Equal(5, select.GetOffset());

            SqlCondition where = (SqlCondition)select.GetCriteria();
            Assert.Equal(SqlLogicalOperator.And, where.GetLogicOp());
            // The AND chain nests to the left, so the right side of the top node is the last
            // condition, the BETWEEN.
            SqlCriteria between = (SqlCriteria)where.GetRight();
            // BETWEEN has no comparison type of its own. It is CUSTOM, with the operator kept as
            // text.
            Assert.Equal(ComparisonType.CUSTOM, between.GetOperator());
            Assert.Equal("BETWEEN", between.GetCustomOp());

            Assert.Equal(
                "SELECT a.Id, COUNT(*) AS n FROM Orders AS a INNER JOIN Customers AS c ON a.CustomerId = c.Id "
                + "WHERE a.Total > 10 AND (c.Name LIKE 'A%' OR c.Region NOT IN ('N', 'S')) AND a.Deleted IS NULL "
                + "AND a.Placed BETWEEN '2020-01-01' AND '2021-01-01' GROUP BY a.Id HAVING COUNT(*) > 1 ORDER BY n DESC LIMIT 10 OFFSET 5",
                RoundTrip(sql));
        }

        [Fact]
        public void Select_TopNestedQueryUnionAndQuotedNames_AreWrittenBack()
        {
            // Keywords are written in upper case, spaces are put around *, the derived table gets
            // AS, and the bracketed name keeps its brackets.
            Assert.Equal(
                "SELECT TOP 5 * FROM (SELECT Id, [Unit Price] * 2 AS p FROM dbo.T WHERE NOT Id = 1) AS s",
                RoundTrip("select top 5 * from (select Id, [Unit Price]*2 as p from dbo.T where not Id = 1) s"));
            Assert.Equal(
                "SELECT Id FROM A UNION ALL SELECT Id FROM B ORDER BY Id",
                RoundTrip("SELECT Id FROM A UNION ALL SELECT Id FROM B ORDER BY Id"));
            Assert.Equal(
                "SELECT x.* FROM X AS x LEFT OUTER JOIN Y ON x.k = Y.k WHERE EXISTS (SELECT 1 FROM Z WHERE Z.k = x.k) AND x.v IN (SELECT v FROM W)",
                RoundTrip("SELECT x.* FROM X x LEFT OUTER JOIN Y ON x.k = Y.k WHERE EXISTS (SELECT 1 FROM Z WHERE Z.k = x.k) AND x.v IN (SELECT v FROM W)"));
            // The parentheses around a + b survive because they change the result. The doubled
            // quote inside the literal stays doubled.
            Assert.Equal("SELECT -(a + b) * 2, -c, 'it''s' FROM T", RoundTrip("SELECT -(a+b)*2, -c, 'it''s' FROM T"));
            Assert.Equal(
                "SELECT t.Id, j.v FROM T AS t CROSS APPLY OPENJSON(t.Doc) AS j WITH (v int) WHERE t.Id = 1",
                RoundTrip("SELECT t.Id, j.v FROM T t CROSS APPLY OPENJSON(t.Doc) j WITH (v int) WHERE t.Id = 1"));
            Assert.Equal(
                "SELECT CASE Kind WHEN 'S' THEN 1 ELSE 0 END AS ro, CASE WHEN a > 1 AND b IS NULL THEN 'x' END FROM F",
                RoundTrip("SELECT CASE Kind WHEN 'S' THEN 1 ELSE 0 END AS ro, CASE WHEN a > 1 AND b IS NULL THEN 'x' END FROM F"));
        }

        [Fact]
        public void Insert_ValuesAndQuery_AreReadAndWrittenBack()
        {
            SqlParser parser = SqlParser.Parse("INSERT INTO Accounts (Name, Balance) VALUES ('Ann', 12.5)");
            SqlInsertStatement insert = parser.GetInsert();
            Assert.Equal(StatementType.INSERT, parser.GetStatementType());
            Assert.Equal("Accounts", insert.GetTableName());
            Assert.Equal("Balance", insert.GetColumns().Get(1).GetColumnName());
            // The decimal literal keeps its written form, "12.5".
            Assert.Equal("12.5", ((SqlValueExpression)insert.GetColumns().Get(1).GetValueExpr()).GetValue().GetValueAsString());
            Assert.Equal("INSERT INTO Accounts (Name, Balance) VALUES ('Ann', 12.5)", parser.ToString());

            Assert.Equal("INSERT INTO A (x) SELECT y FROM B WHERE y > 0", RoundTrip("INSERT INTO A (x) SELECT y FROM B WHERE y > 0"));
            Assert.Equal("INSERT INTO A (x, y) VALUES (1, 2), (3, 4)", RoundTrip("insert into A (x, y) values (1, 2), (3, 4)"));
        }

        [Fact]
        public void UpsertUpdateAndDelete_AreReadAndWrittenBack()
        {
            SqlParser upsert = SqlParser.Parse("UPSERT INTO Accounts (Id, Name) VALUES (@id, @name)");
            Assert.Equal(StatementType.UPSERT, upsert.GetStatementType());
            Assert.NotNull(upsert.GetUpsert());
            // Each @ parameter in the text is one entry in the parameter list.
            Assert.Equal(2, upsert.GetStatement().GetParameterList().Size());
            Assert.Equal("UPSERT INTO Accounts (Id, Name) VALUES (@id, @name)", upsert.ToString());

            SqlParser update = SqlParser.Parse("UPDATE Accounts SET Name = 'Bo', Balance = Balance + 1 WHERE Id = 3");
            Assert.Equal(StatementType.Update, update.GetStatementType());
            Assert.Equal(2, update.GetUpdate().GetColumns().Size());
            Assert.Equal("UPDATE Accounts SET Name = 'Bo', Balance = Balance + 1 WHERE Id = 3", update.ToString());

            SqlParser delete = SqlParser.Parse("DELETE FROM Accounts WHERE Id = 3 OR Name IS NOT NULL");
            Assert.Equal(StatementType.DELETE, delete.GetStatementType());
            Assert.Equal("DELETE FROM Accounts WHERE Id = 3 OR Name IS NOT NULL", delete.ToString());

            // Batch forms take their rows from a query.
            SqlParser batchUpdate = SqlParser.Parse("UPDATE Issues (Id, Summary) SELECT Id, Summary FROM [Issues#TEMP]");
            // The bracketed name is read without its brackets and written back with them.
            Assert.Equal("Issues#TEMP", batchUpdate.GetUpdate().GetSelect().GetTable().GetName());
            Assert.Equal("UPDATE Issues (Id, Summary) SELECT Id, Summary FROM [Issues#TEMP]", batchUpdate.ToString());
            SqlParser batchDelete = SqlParser.Parse("DELETE FROM Issues SELECT Id FROM [Issues#TEMP]");
            Assert.NotNull(batchDelete.GetDelete().GetSelect());
            // A plain DELETE has no query, so GetSelect is null.
            Assert.Null(delete.GetDelete().GetSelect());
            Assert.Equal("DELETE FROM Issues SELECT Id FROM [Issues#TEMP]", batchDelete.ToString());
        }

        [Fact]
        public void ExecAndCall_KeepNamedAndPositionalArguments()
        {
            // Argument names are kept as written, with or without the @.
            SqlParser exec = SqlParser.Parse("EXEC GetTotal EndpointUrl = 'x/y', @Top = 10");
            Assert.True(exec.IsStoredProcedure());
            SqlExecStatement statement = exec.GetExec();
            Assert.Equal("GetTotal", statement.GetProcedureName());
            Assert.Equal("EndpointUrl", statement.GetColumns().Get(0).GetColumnName());
            Assert.Equal("@Top", statement.GetColumns().Get(1).GetColumnName());
            Assert.Equal("EXEC GetTotal EndpointUrl = 'x/y', @Top = 10", exec.ToString());
            // EXECUTE is written as EXEC, and the N prefix of the literals is dropped.
            Assert.Equal("EXEC sp_rename 'a', 'b'", RoundTrip("EXECUTE sp_rename N'a', N'b'"));

            SqlParser call = SqlParser.Parse("CALL Refresh(1, @p)");
            Assert.Equal(2, call.GetCallable().GetParameterList().Size());
            Assert.Equal("CALL Refresh(1, @p)", call.ToString());
        }

        [Fact]
        public void CreateAndDropTable_AreReadAndWrittenBack()
        {
            SqlParser create = SqlParser.Parse("CREATE TABLE IF NOT EXISTS Items (Id int NOT NULL, Name varchar(50), Price decimal(10, 2) DEFAULT 0, PRIMARY KEY (Id))");
            SqlCreateTableStatement statement = create.GetCreateTable();
            Assert.True(statement.GetCreateIfNotExists());
            // The table-level PRIMARY KEY (Id) marks the Id column as a key.
            Assert.True(statement.GetColumnDefinitions().Get(0).IsKey);
            // Size and scale are kept as text: "50" and "2".
            Assert.Equal("50", statement.GetColumnDefinitions().Get(1).ColumnSize);
            Assert.Equal("2", statement.GetColumnDefinitions().Get(2).Scale);
            Assert.Equal("CREATE TABLE IF NOT EXISTS Items (Id int NOT NULL, Name varchar(50), Price decimal(10, 2) DEFAULT 0, PRIMARY KEY (Id))", create.ToString());

            SqlParser drop = SqlParser.Parse("DROP TABLE IF EXISTS Items");
            Assert.Equal("TABLE", drop.GetDrop().DropTargetType());
            Assert.True(drop.GetDrop().GetDropIfExist());
            Assert.Equal("DROP TABLE IF EXISTS Items", drop.ToString());
        }

        [Fact]
        public void CreateAlterAndDropLocalView_AreReadAndWrittenBack()
        {
            SqlParser create = SqlParser.Parse("CREATE LOCAL VIEW Open_Items AS SELECT Id, Title FROM WorkItems WHERE State = 'open'");
            Assert.Equal(StatementType.CREATEVIEW, create.GetStatementType());
            Assert.True(create.GetCreateView().IsLocalView());
            Assert.Equal("Open_Items", create.GetCreateView().GetTable().GetName());
            Assert.Equal("WorkItems", create.GetCreateView().GetViewQuery().GetTable().GetName());
            // With no column list, the collection is empty rather than null.
            Assert.Equal(0, create.GetCreateView().GetColumns().Size());
            Assert.Equal("CREATE LOCAL VIEW Open_Items AS SELECT Id, Title FROM WorkItems WHERE State = 'open'", RoundTrip(create.GetOriginal()));

            SqlParser alter = SqlParser.Parse("alter view dbo.V (A, B) as select Id, Title from WorkItems");
            // An ALTER VIEW is not returned by GetCreateView. It has its own accessor.
            Assert.Null(alter.GetCreateView());
            Assert.False(alter.GetAlterView().IsLocalView());
            Assert.Equal(2, alter.GetAlterView().GetColumns().Size());
            Assert.Equal("ALTER VIEW dbo.V (A, B) AS SELECT Id, Title FROM WorkItems", RoundTrip(alter.GetOriginal()));

            Assert.Equal("LOCAL VIEW", SqlParser.Parse("DROP LOCAL VIEW Open_Items").GetDrop().DropTargetType());
            // CREATE TABLE still reads as before.
            Assert.NotNull(SqlParser.Parse("CREATE TABLE V (Id int)").GetCreateTable());
        }

        [Fact]
        public void OdbcFunctionEscapesAndKeywordColumnNames_AreRead()
        {
            SqlParser parser = SqlParser.Parse("SELECT {fn UCASE(Name)} AS U, {fn LEFT(Name, 2)} FROM T WHERE {fn LCASE(Name)} = 'x'");
            SqlFormulaColumn left = (SqlFormulaColumn)parser.GetSelect().GetColumns().Get(1);
            // The {fn …} escape is unwrapped: the column is named after the function, and the
            // braces are not written back.
            Assert.Equal("LEFT", left.GetColumnName());
            Assert.Equal(2, left.GetParameters().Size());
            Assert.Equal("SELECT UCASE(Name) AS U, LEFT(Name, 2) FROM T WHERE LCASE(Name) = 'x'", RoundTrip(parser.GetOriginal()));
            // An escape without its closing brace is a syntax error.
            Assert.Throws<SqlSyntaxException>(() => SqlParser.Parse("SELECT {fn UCASE(Name) FROM T"));

            // 003's TestVariables and TestCases tables have columns named Values and Order.
            Assert.Equal(
                "SELECT Id, [Values] FROM TestVariables WHERE [Order] > 2 ORDER BY [Order] DESC",
                RoundTrip("SELECT Id, Values FROM TestVariables WHERE Order > 2 ORDER BY Order DESC"));
            // Keyword column names are bracketed in SET too.
            Assert.Equal("UPDATE TestVariables SET [Values] = 'c' WHERE Id = 1", RoundTrip("UPDATE TestVariables SET Values = 'c' WHERE Id = 1"));
        }

        [Fact]
        public void ClauseKeywordBeforeAComparison_IsAColumnName()
        {
            // Group and Left are read as column names because a comparison follows them. They are
            // written in brackets.
            SqlParser parser = SqlParser.Parse("SELECT Name FROM Members WHERE Group = 'Owners' AND Left <> 1 GROUP BY Name ORDER BY Name");
            SqlCriteria group = (SqlCriteria)((SqlCondition)parser.GetSelect().GetCriteria()).GetLeft();
            Assert.Equal("Group", ((SqlColumn)group.GetLeft()).GetColumnName());
            Assert.Equal(
                "SELECT Name FROM Members WHERE [Group] = 'Owners' AND [Left] <> 1 GROUP BY Name ORDER BY Name",
                RoundTrip(parser.GetOriginal()));
            // Not followed by a comparison, the keyword still opens its clause.
            Assert.Throws<SqlSyntaxException>(() => SqlParser.Parse("SELECT Name FROM Members WHERE Group BY Name"));
        }

        [Fact]
        public void CacheAndReplicate_AreReadAndWrittenBack()
        {
            // WITH options are comma separated, and the transaction id is read from the string
            // literal without its quotes.
            SqlParser cache = SqlParser.Parse("CACHE Target WITH TRUNCATE, TRANSACTION = 't1' SELECT * FROM Src WHERE Id > 1");
            SqlCacheStatement statement = cache.GetCache();
            Assert.Equal(StatementType.CACHE, cache.GetStatementType());
            Assert.Equal("Target", statement.GetTable().GetName());
            Assert.True(statement.IsTruncate());
            Assert.Equal("t1", statement.GetTransactionId());
            Assert.IsType<SqlSelectStatement>(statement.GetCacheStatement());
            Assert.Equal("CACHE Target WITH TRUNCATE, TRANSACTION = 't1' SELECT * FROM Src WHERE Id > 1", cache.ToString());

            Assert.Equal("CACHE SCHEMA ONLY SELECT * FROM [My Table]", RoundTrip("CACHE SCHEMA ONLY SELECT * FROM [My Table]"));
            Assert.True(SqlParser.Parse("CACHE RENAME A TO B").GetCache().IsRenameStatement());
            Assert.True(SqlParser.Parse("CACHE COMMIT TRANSACTION t1").GetCache().IsCommitTransaction());

            SqlParser replicate = SqlParser.Parse("REPLICATE Accounts, Contacts");
            Assert.Equal(StatementType.REPLICATE, replicate.GetStatementType());
            Assert.Equal(2, replicate.GetReplicate().GetIncludedTables().Size());
            Assert.Equal("REPLICATE Accounts, Contacts", replicate.ToString());
            Assert.Equal("REPLICATE Backup SELECT Id FROM Accounts", RoundTrip("REPLICATE Backup SELECT Id FROM Accounts"));
        }

        [Fact]
        public void SyntaxError_ThrowsTheEngineExceptionSayingWhere()
        {
            SqlSyntaxException error = Assert.Throws<SqlSyntaxException>(() => SqlParser.Parse("SELECT Id FROM T WHERE Id = AND x = 1"));
            // 28 is the zero-based offset of the A of AND in the text, the first token that cannot
            // follow "=".
            Assert.Equal(28, error.GetPosition());
            Assert.Contains("position 28", error.Message);
            Assert.Contains("'AND'", error.Message);

            // Any exception type passes, provided it derives from DataAccessException.
            Assert.IsAssignableFrom<DataAccessException>(Assert.ThrowsAny<Exception>(() => SqlParser.Parse("SELECT * FROM T extra garbage")));
            Assert.Throws<SqlSyntaxException>(() => SqlParser.Parse("SELECT 'open FROM T"));
            // Two columns with one value are rejected.
            Assert.Throws<SqlSyntaxException>(() => SqlParser.Parse("INSERT INTO T (a, b) VALUES (1)"));
        }

        [Fact]
        public void ParseAll_KeepsTheTextItCannotReadWithItsFailure()
        {
            // Statements are split on ';'. A statement that fails keeps its exception and trimmed
            // text instead of failing the whole call.
            SqlParser[] parsers = SqlParser.ParseAll("SELECT a FROM T; CREATE TABLE c (LIKE b INCLUDING ALL)");

            Assert.Equal(2, parsers.Length);
            Assert.Null(parsers[0].GetFailedParseException());
            Assert.Equal("SELECT a FROM T", parsers[0].GetOriginal());
            Assert.IsType<SqlSyntaxException>(parsers[1].GetFailedParseException());
            Assert.Equal("CREATE TABLE c (LIKE b INCLUDING ALL)", parsers[1].GetOriginal());
        }

        [Fact]
        public void RegisteredDialect_ReadsOnlyTheSqlOfTheAssemblyThatRegisteredIt()
        {
            // 004 registers its Excel dialect (which reads "x!y" names its own way) when its registry starts.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::ConnectorMetadata.ProviderRegistry).TypeHandle);
            SqlParser parser = SqlParser.Parse("SELECT [_!row!_] FROM [Customers] WHERE Id = @id");
            Assert.Equal("_!row!_", parser.GetSelect().GetColumns().Get(0).GetColumnName());
            // No dialect is registered for this assembly even after the registry ran, so the
            // bracketed name is read by the default rules and loses only its brackets.
            Assert.Null(SqlParser.GetRegisteredDialect());
        }

        [Fact]
        public void BindParameters_GivesNamedAndPositionalParametersTheirValues()
        {
            // Names match regardless of case and prefix: "@KIND" binds :kind and "name" binds
            // @name. Each occurrence is its own entry, so the repeated @name gives three entries,
            // and both get the value.
            SqlParser named = SqlParser.Parse("SELECT * FROM T WHERE Name = @name AND Kind IN ('a', :kind) AND Owner = @name");
            QueryParameterCollection values = new QueryParameterCollection();
            values.Add(new QueryParameter("@KIND", "b"));
            values.Add(new QueryParameter("name", "Ann"));
            named.BindParameters(values);
            SqlCollection<SqlValueExpression> parameters = named.GetStatement().GetParameterList();
            Assert.Equal(3, parameters.Size());
            Assert.Equal("Ann", parameters.Get(0).GetParameterValueAsString());
            Assert.Equal("b", parameters.Get(1).GetParameterValueAsString());
            Assert.Equal("Ann", parameters.Get(2).GetParameterValueAsString());
            // The text keeps the parameters; values never go into it.
            Assert.Equal("SELECT * FROM T WHERE Name = @name AND Kind IN ('a', :kind) AND Owner = @name", named.ToString());

            // ? markers are bound in collection order: 5 and then 4. 5 BETWEEN 1 AND 4 is false.
            SqlParser positional = SqlParser.Parse("SELECT 1 WHERE ? BETWEEN 1 AND ?");
            QueryParameterCollection ordered = new QueryParameterCollection();
            ordered.Add(new QueryParameter("first", 5));
            ordered.Add(new QueryParameter("second", 4));
            positional.BindParameters(ordered);
            SqlConditionNode where = positional.GetSelect().GetCriteria();
            Assert.True(where.IsEvaluatable());
            Assert.False(where.Evaluate().GetValueAsBool());

            QueryParameterCollection missing = new QueryParameterCollection();
            missing.Add(new QueryParameter("@other", 1));
            // A parameter left without a value throws, and the message names it.
            DataAccessException error = Assert.Throws<DataAccessException>(() => SqlParser.Parse("SELECT * FROM T WHERE a = @a").BindParameters(missing));
            Assert.Contains("@a", error.Message);
        }

        [Fact]
        public void Criteria_EvaluateTheComparisonRules()
        {
            Assert.True(Holds("5 BETWEEN 1 AND 5"));
            Assert.False(Holds("6 BETWEEN 1 AND 5"));
            // LIKE matches regardless of case here: 'Abc' matches 'a_c'.
            Assert.True(Holds("'Abc' LIKE 'a_c'"));
            Assert.True(Holds("'Abc' NOT LIKE 'b%'"));
            Assert.True(Holds("10 > 9"));
            Assert.True(Holds("'b' NOT IN ('a', 'c')"));
            // = with NULL on either side never holds; only IS NULL does.
            Assert.False(Holds("NULL = NULL"));
            Assert.True(Holds("NULL IS NULL"));
            // * binds tighter than +: 1 + 2 * 3 is 7.
            Assert.True(Holds("NOT (1 = 2 OR 2 = 3) AND 1 + 2 * 3 = 7"));
            Assert.True(Holds("CASE 2 WHEN 1 THEN 'a' WHEN 2 THEN 'b' END = 'b'"));
        }

        private static bool Holds(string condition)
        {
            // With no FROM, the condition uses constants only and can be evaluated.
            SqlConditionNode node = SqlParser.Parse("SELECT 1 WHERE " + condition).GetSelect().GetCriteria();
            Assert.True(node.IsEvaluatable());
            return node.Evaluate().GetValueAsBool();
        }

        [Fact]
        public void Clone_CopiesTheTreeAndItsParameters()
        {
            SqlParser parser = SqlParser.Parse("SELECT a FROM T WHERE a = @a");
            // The clone is a deep copy, so an alias or bound value set on it never reaches the
            // original.
            SqlParser copy = (SqlParser)parser.Clone();
            copy.GetSelect().GetColumns().Get(0).SetAlias("b");
            QueryParameterCollection values = new QueryParameterCollection();
            values.Add(new QueryParameter("a", 1));
            copy.BindParameters(values);

            Assert.Equal("SELECT a FROM T WHERE a = @a", parser.ToString());
            Assert.Equal("SELECT a AS b FROM T WHERE a = @a", copy.ToString());
            Assert.Null(parser.GetStatement().GetParameterList().Get(0).GetParameterValue());
            Assert.Equal("1", copy.GetStatement().GetParameterList().Get(0).GetParameterValueAsString());
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevOpsConnector;
using Xunit;

namespace BackEnd.Tests.DevOpsConnector
{
    /// <summary>The REST tables listed from their scripts, and SELECT on them with the project filter, WHERE in the URL and paging.</summary>
    public class TableTests
    {
        internal static string[] Run(string connectionString, string request)
        {
            var output = new StringWriter();
            DevOpsStart.Run(connectionString, request.StartsWith("schema") ? request.Split(' ') : new[] { request }, output);
            return output.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        }

        /// <summary>Runs the statement as the start does, with its @name values bound as parameters: the header, then one line per row.</summary>
        internal static string[] Run(string connectionString, string sql, params object[] nameValues)
        {
            var parameters = new EvdeFen.Sql.QueryParameterCollection();
            for (int i = 0; i + 1 < nameValues.Length; i += 2) parameters.Add(new EvdeFen.Sql.QueryParameter((string)nameValues[i], nameValues[i + 1]));
            DevOpsConnection connection = DevOpsStart.Open(connectionString);
            try
            {
                EvdeFen.Sql.IDataAccess access = connection.GetDataAccess();
                EvdeFen.Sql.SqlParser parsed = EvdeFen.Sql.SqlParser.Parse(sql);
                // The values are bound before the data access, as the part's statement does (StatementBase.PrepareBindings):
                // the rows the service returns are tested against the bound statement.
                ColumnLister.P(parsed, parameters, null);
                EvdeFen.Sql.IResultSet result = access.ExecuteQuery(access.CreateStatement(new EvdeFen.Sql.SQLQuery(parsed, (int)System.Data.CommandType.Text)), parameters, 0);
                EvdeFen.Sql.ColumnInfo[] columns = result.GetMetadata();
                var lines = new List<string> { string.Join("\t", columns.Select(c => string.IsNullOrEmpty(c.GetColumnAlias()) ? c.GetColumnName() : c.GetColumnAlias())) };
                while (result.Next()) lines.Add(string.Join("\t", columns.Select((c, i) => Convert.ToString(result.GetValue(i)))));
                result.Close();
                return lines.ToArray();
            }
            finally
            {
                connection.CloseConnection();
            }
        }

        private static void AddRecords(DevOpsSession session, string path, string key, int count)
        {
            for (int i = 1; i <= count; i++)
            {
                session.Server.Add(path, new Dictionary<string, object> { { key, i }, { key == "id" ? "name" : "title", "item" + i } });
            }
        }

        [Fact]
        public void StartListsTheTableScriptsAndATablesColumnsFromItsScript()
        {
            using (var session = new DevOpsSession())
            {
                string[] tables = Run(session.ConnectionString(), "schema Tables");
                Assert.Contains("Projects", tables);
                Assert.Contains("PullRequests", tables);
                Assert.DoesNotContain(tables, t => t.StartsWith("sys_", StringComparison.OrdinalIgnoreCase));
                // Table names are not case-sensitive; the columns come from the script's @info rows, without a request.
                session.Server.Requests.Clear();
                string[] columns = Run(session.ConnectionString(), "schema Columns projects");
                Assert.Equal(new[] { "TableName\tColumnName\tDataType\tIsKey", "Projects\tId\t16\tTrue", "Projects\tName\t16\tFalse", "Projects\tDescription\t16\tFalse",
                    "Projects\tUrl\t16\tFalse", "Projects\tState\t16\tFalse", "Projects\tRevision\t12\tFalse", "Projects\tVisibility\t16\tFalse", "Projects\tLastUpdateTime\t6\tFalse" }, columns);
                Assert.Empty(session.Server.Requests);
            }
        }

        [Fact]
        public void TheListingsAreReadBySqlAsTheSchemaRequestsReadThem()
        {
            using (var session = new DevOpsSession())
            {
                Assert.Equal(new[] { "TableName", "PullRequestAttachments", "PullRequestReviewers", "PullRequests", "PullRequestWorkItems" },
                    Run(session.ConnectionString(), "SELECT TableName FROM sys_tables WHERE TableName LIKE 'Pull%'"));
                Assert.Equal(new[] { "ColumnName\tIsKey", "Id\tTrue", "Name\tFalse", "Description\tFalse", "Url\tFalse", "State\tFalse", "Revision\tFalse", "Visibility\tFalse", "LastUpdateTime\tFalse" },
                    Run(session.ConnectionString(), "SELECT ColumnName, IsKey FROM sys_tablecolumns WHERE TableName = 'Projects'"));
            }
        }

        [Fact]
        public void WithoutATableTheColumnsOfEveryTableAndViewAreListed()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddQuery(session.ProjectId, "Active Bugs", new[] { "System.Id", "System.Title" }, "System.State", "Active");
                string text = session.ConnectionString("ProjectId=" + session.ProjectId);
                string[] all = Run(text, "SELECT TableName, ColumnName FROM sys_tablecolumns");
                Assert.Contains("Projects\tLastUpdateTime", all);
                Assert.Contains("PullRequests\tTitle", all);
                Assert.Contains("Query_Active_Bugs\tTitle", all);
                // Each line of the start's listing names its column's table, as the rows of sys_tablecolumns do.
                Assert.Equal(all, Run(text, "schema Columns").Select(l => string.Join("\t", l.Split('\t').Take(2))));
            }
        }

        [Fact]
        public void ANameThatIsNeitherTableNorViewHasNoColumns()
        {
            using (var session = new DevOpsSession())
            {
                var error = Assert.ThrowsAny<Exception>(() => Run(session.ConnectionString("ProjectId=" + session.ProjectId), "schema Columns NoSuchTable"));
                Assert.Contains("NoSuchTable", error.Message);
            }
        }

        [Fact]
        public void StartSelectsEveryPageOfAnOffsetPagedTable()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddProject("Beta", "second");
                session.Server.AddProject("Gamma", "third");
                string[] rows = Run(session.ConnectionString("PageSize=2"), "SELECT Name, Description FROM Projects");
                Assert.Equal(new[] { "Name\tDescription", "Alpha\tThe first project", "Beta\tsecond", "Gamma\tthird" }, rows);
                Assert.Contains("GET /org/_apis/projects?$top=2&$skip=0&api-version=6.0", session.Server.Requests);
                Assert.Contains("GET /org/_apis/projects?$top=2&$skip=2&api-version=6.0", session.Server.Requests);
            }
        }

        [Fact]
        public void AProjectTableLooksTheProjectUpAndFollowsTheContinuationToken()
        {
            using (var session = new DevOpsSession())
            {
                AddRecords(session, "/org/" + session.ProjectId + "/_apis/distributedtask/variablegroups", "id", 3);
                string[] rows = Run(session.ConnectionString("PageSize=2"), "SELECT Id, Name, ProjectId FROM VariableGroups");
                Assert.Equal(new[] { "Id\tName\tProjectId", "1\titem1\t" + session.ProjectId, "2\titem2\t" + session.ProjectId, "3\titem3\t" + session.ProjectId }, rows);
                string list = "GET /org/" + session.ProjectId + "/_apis/distributedtask/variablegroups?$top=2&api-version=6.0-preview.1";
                Assert.Contains(list, session.Server.Requests);
                Assert.Contains(list + "&continuationToken=2", session.Server.Requests);
            }
        }

        [Fact]
        public void ARepositoryTableLooksTheRepositoryUpAndAKeyConditionGoesIntoThePath()
        {
            using (var session = new DevOpsSession())
            {
                string path = "/org/" + session.ProjectId + "/_apis/git/repositories/" + session.RepositoryId + "/pullrequests";
                AddRecords(session, path, "pullRequestId", 3);
                string[] all = Run(session.ConnectionString(), "SELECT PullRequestId, Title FROM PullRequests");
                Assert.Equal(new[] { "PullRequestId\tTitle", "1\titem1", "2\titem2", "3\titem3" }, all);
                Assert.Contains("GET /org/" + session.ProjectId + "/_apis/git/repositories?api-version=6.0", session.Server.Requests);

                session.Server.Requests.Clear();
                string[] one = Run(session.ConnectionString(), "SELECT * FROM PullRequests WHERE PullRequestId = 2");
                Assert.Equal("PullRequestId\tTitle\tDescription\tStatus\tCreatedBy\tCreationDate\tSourceRefName\tTargetRefName\tMergeStatus\tRepositoryId\tProjectId", one[0]);
                Assert.Equal(2, one.Length);
                Assert.StartsWith("2\titem2\t", one[1]);
                Assert.Contains(session.Server.Requests, r => r.StartsWith("GET " + path + "/2?"));
            }
        }

        [Fact]
        public void AConditionTheServiceCannotTakeIsTestedOnTheRowsItReturns()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddProject("Beta", "second");
                string[] rows = Run(session.ConnectionString(), "SELECT Name FROM Projects WHERE Name <> 'Alpha' OR Id = @id", "id", session.ProjectId);
                Assert.Equal(new[] { "Name", "Alpha", "Beta" }, rows);
                session.Server.Requests.Clear();
                rows = Run(session.ConnectionString(), "SELECT Name FROM Projects WHERE Name <> 'Alpha' AND Id = @id", "id", session.ProjectId);
                Assert.Equal(new[] { "Name" }, rows);
                // The key condition still names the item's path; the name is not sent.
                Assert.Contains(session.Server.Requests, r => r.StartsWith("GET /org/_apis/projects/" + session.ProjectId + "?"));
                Assert.DoesNotContain(session.Server.Requests, r => r.Contains("Alpha"));
            }
        }

        [Fact]
        public void AnOrderAndALimitTheServiceCannotApplyAreAppliedToItsRows()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddProject("Gamma", "third");
                session.Server.AddProject("Beta", "second");
                Assert.Equal(new[] { "Name", "Gamma", "Beta" }, Run(session.ConnectionString(), "SELECT Name FROM Projects ORDER BY Name DESC LIMIT 2"));
                Assert.Equal(new[] { "Name", "Gamma" }, Run(session.ConnectionString(), "SELECT Name FROM Projects WHERE Name <> 'Beta' ORDER BY Name LIMIT 1 OFFSET 1"));
            }
        }

        [Fact]
        public void DistinctAndCountAreWorkedOutFromTheRowsTheServiceReturns()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddProject("Beta", "second");
                session.Server.AddProject("Gamma", "third");
                Assert.Equal(new[] { "State", "wellFormed" }, Run(session.ConnectionString(), "SELECT DISTINCT State FROM Projects"));
                Assert.Equal(new[] { "COUNT", "2" }, Run(session.ConnectionString(), "SELECT COUNT(*) FROM Projects WHERE Name <> 'Beta'"));
                Assert.Equal(new[] { "COUNT", "1" }, Run(session.ConnectionString(), "SELECT COUNT(DISTINCT State) FROM Projects"));
            }
        }

        [Fact]
        public void GroupsAggregatesFunctionsAndJoinsAreWorkedOutFromTheRowsTheServiceReturns()
        {
            using (var session = new DevOpsSession())
            {
                session.Server.AddProject("Beta", "second");
                AddRecords(session, "/org/" + session.ProjectId + "/_apis/distributedtask/variablegroups", "id", 2);
                string cs = session.ConnectionString("ProjectId=" + session.ProjectId);
                Assert.Equal(new[] { "State\tn\tMIN\tMAX", "wellFormed\t2\tAlpha\tBeta" }, Run(cs, "SELECT State, COUNT(*) AS n, MIN(Name), MAX(Name) FROM Projects GROUP BY State"));
                Assert.Equal(new[] { "AVG", "1.5" }, Run(cs, "SELECT AVG(Id) FROM VariableGroups"));
                Assert.Equal(new[] { "UPPER", "ALPHA", "BETA" }, Run(cs, "SELECT UPPER(Name) FROM Projects"));
                Assert.Equal(new[] { "Name\tName", "item1\tAlpha", "item2\tAlpha" }, Run(cs, "SELECT v.Name, p.Name FROM VariableGroups v INNER JOIN Projects p ON v.ProjectId = p.Id"));
                Assert.Contains("cannot be worked out", Assert.ThrowsAny<Exception>(() => Run(cs, "SELECT Name FROM Projects UNION SELECT Name FROM VariableGroups")).Message);
            }
        }

        [Fact]
        public void AColumnIsHeadedByItsAliasWhetherTheServiceOrTheRowsHereAnswer()
        {
            using (var session = new DevOpsSession())
            {
                Assert.Equal(new[] { "n", "1" }, Run(session.ConnectionString(), "SELECT COUNT(*) AS n FROM Projects"));
                Assert.Equal(new[] { "x", "Alpha" }, Run(session.ConnectionString(), "SELECT Name AS x FROM Projects"));
            }
        }

        [Fact]
        public void WorkItemsAreReadByTheIdsTheWhereGivesAndRefusedWithoutThem()
        {
            using (var session = new DevOpsSession())
            {
                var error = Assert.ThrowsAny<Exception>(() => Run(session.ConnectionString(), "SELECT Id, Title FROM WorkItems"));
                Assert.Contains("Column Id is required to retrieve the results from WorkItems table", error.Message);
                Assert.DoesNotContain(session.Server.Requests, r => r.Contains("/_apis/wit/workitems"));

                string path = "/org/" + session.ProjectId + "/_apis/wit/workitems";
                foreach (int id in new[] { 101, 102, 103 })
                {
                    session.Server.Add(path, new Dictionary<string, object> { { "id", id }, { "fields", new Dictionary<string, object> { { "System.Title", "bug" + id } } } });
                }
                Assert.Equal(new[] { "Id\tTitle", "101\tbug101", "103\tbug103" }, Run(session.ConnectionString(), "SELECT Id, Title FROM WorkItems WHERE Id IN (101, 103)"));
                Assert.Contains("GET " + path + "?ids=101%2C103&api-version=6.0", session.Server.Requests);
                Assert.Equal(new[] { "Id\tTitle", "102\tbug102" }, Run(session.ConnectionString(), "SELECT Id, Title FROM WorkItems WHERE Id = 102"));
            }
        }

        // The Lucene filter's range is inclusive, so a strict bound on a date moves the value one day past it.
        [Fact]
        public void AStrictDateBoundInTheLuceneFilterLeavesTheValueItselfOut()
        {
            var value = new ColumnDescriptor();
            value.SetName("2026-01-01");
            Assert.Equal("[20260102000000 TO *]", new LuceneQueryBuilder().BuildValueText(value, 6, EvdeFen.Sql.ComparisonType.BIGGER));
            Assert.Equal("[* TO 20251231000000]", new LuceneQueryBuilder().BuildValueText(value, 6, EvdeFen.Sql.ComparisonType.SMALLER));
        }

        /// <summary>The filter builder with each comparison written as it gives it: the column, the (inverted) operator, 1.</summary>
        private sealed class PlainCriteria : WhereClauseBuilder
        {
            protected internal override EvdeFen.Sql.SqlTextBuilder BuildCriteria(EvdeFen.Sql.SqlCriteria criteria, bool invert)
            {
                return new EvdeFen.Sql.SqlTextBuilder().Append(criteria.GetResolvedLeftName() + " " + GetOperatorText(criteria.GetOperator(), invert) + " 1");
            }
        }

        [Fact]
        public void ANegatedAndOrOrFiltersByTheOtherOperatorBetweenTheInvertedConditions()
        {
            var a = new EvdeFen.Sql.SqlCriteria(new EvdeFen.Sql.SqlGeneralColumn("a"), EvdeFen.Sql.ComparisonType.EQUAL, null);
            var b = new EvdeFen.Sql.SqlCriteria(new EvdeFen.Sql.SqlGeneralColumn("b"), EvdeFen.Sql.ComparisonType.EQUAL, null);
            var builder = new PlainCriteria();
            Assert.Equal("(a <> 1 OR b <> 1)", builder.BuildCondition(new EvdeFen.Sql.SqlConditionNot(new EvdeFen.Sql.SqlCondition(a, EvdeFen.Sql.SqlLogicalOperator.And, b)), false));
            Assert.Equal("(a <> 1 AND b <> 1)", builder.BuildCondition(new EvdeFen.Sql.SqlConditionNot(new EvdeFen.Sql.SqlCondition(a, EvdeFen.Sql.SqlLogicalOperator.Or, b)), false));
            // A NOT inside the negated condition turns its comparison back.
            Assert.Equal("(a <> 1 OR b = 1)", builder.BuildCondition(new EvdeFen.Sql.SqlConditionNot(new EvdeFen.Sql.SqlCondition(a, EvdeFen.Sql.SqlLogicalOperator.And, new EvdeFen.Sql.SqlConditionNot(b))), false));
        }
    }
}

using System;
using Cluster.Failover;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>
    /// Stored procedures: EXEC through ProcedureStatementBase over the factory's chain. The
    /// API defines no procedure, so a call is reported missing; the licence procedures run locally
    /// and find no binding, so they are refused.
    /// </summary>
    public class ProcedureTests
    {
        /// <summary>
        /// Initialize only prepares the statement and nothing is sent yet, so every assertion wraps
        /// the call to Execute.
        /// </summary>
        private static ExecProcedureStatement Exec(string sql, bool validate)
        {
            var connection = new ClusterConnection2(ProviderSettings.CreateConnection("ado"));
            if (validate)
                connection.SetConnectionProperty("ValidateStoredProcedureParameters", "true");
            var access = XeroDataAccessFactory.CreateDataAccess(connection, DataAccessOptions.Default);
            var statement = new ExecProcedureStatement();
            statement.Initialize(new DataAccessAdapter(connection, access).GetConnection(), access, SqlParser.Parse(sql), new QueryParameterCollection());
            return statement;
        }

        [Fact]
        public void ExecOfAnUndefinedProcedureIsReportedMissing()
        {
            // Without validation, the message quotes the statement text and says the procedure is
            // not found.
            var error = Assert.Throws<DataAccessException>(() => Exec("EXEC GetBankSummary @FromDate = '2021-01-01'", false).Execute());
            Assert.Contains("\"EXEC GetBankSummary", error.Message);
            Assert.Contains("Stored Procedure is not found", error.Message);

            // With ValidateStoredProcedureParameters on, the message names only the procedure.
            error = Assert.Throws<DataAccessException>(() => Exec("EXEC GetBankSummary @FromDate = '2021-01-01'", true).Execute());
            Assert.Equal("The procedure 'GetBankSummary' does not exist.", error.Message);
        }

        [Fact]
        public void LicenceProceduresAreRefused()
        {
            // The licence procedure gets the "does not exist" message even with validation off.
            var error = Assert.Throws<DataAccessException>(() => Exec("EXEC sys_activatelicense @Key = 'ABCD-1234'", false).Execute());
            Assert.Equal("The procedure 'sys_activatelicense' does not exist.", error.Message);
        }
    }
}

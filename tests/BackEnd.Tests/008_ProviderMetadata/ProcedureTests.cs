using System.Data;
using EvdeFen.Sql;
using ProviderMetadata;
using Xunit;

namespace BackEnd.Tests.ProviderMetadata
{
    /// <summary>
    /// Job 4: a stored procedure with an IN and an OUT parameter, called on the engine connection
    /// that MySQLConnection opens once its licence passes; the OUT value comes back through the
    /// procedure's result (ISPResultSet).
    /// </summary>
    public class ProcedureTests : IClassFixture<MariaDbFixture>
    {
        public ProcedureTests()
        {
            MariaDbFixture.Admin("USE " + MariaDbFixture.Database + "; DROP PROCEDURE IF EXISTS twice;"
                + " CREATE PROCEDURE twice(IN a INT, OUT b INT) SET b = a * 2;");
        }

        [Fact]
        public void CallReturnsTheOutParameter()
        {
            NativeSession session = MariaDbFixture.Session(MariaDbFixture.Password);
            session.Open();
            try
            {
                IDataAccess dataAccess = session.GetDataAccess();
                QueryParameterCollection parameters = new QueryParameterCollection();
                QueryParameter a = new QueryParameter("a", 21);
                a.SetDirection(0);
                parameters.Add(a);
                QueryParameter b = new QueryParameter("b", null);
                b.SetDirection(1);
                parameters.Add(b);
                IResultSet result = dataAccess.ExecuteQuery(dataAccess.CreateStatement(new SQLQuery(SqlParser.Parse("CALL twice(@a, @b)"), 1)), parameters, (int)CommandBehavior.Default);
                ISPResultSet procedure = Assert.IsAssignableFrom<ISPResultSet>(result);
                Assert.Equal(42, System.Convert.ToInt32(procedure.GetOutputValue("b", (int)DbType.Int32)));
                result.Close();
            }
            finally
            {
                session.Close();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using Cluster.Failover;
using EvdeFen.Sql;
using Xunit;

namespace BackEnd.Tests.ClusterFailover
{
    /// <summary>
    /// The part's normalization pipeline with the options its data access configures
    /// (XeroDataAccessFactory: NormalizationOption.DEFAULT_NORMALIZATIONS), on the rules the part
    /// holds itself; the engine's rules are tested with the engine.
    /// </summary>
    public class NormalizationTests
    {
        /// <summary>
        /// With no options, the default rule set is used. Rule errors land in the given list, and
        /// the statement is rendered again as text.
        /// </summary>
        private static string Normalize(string sql, IList<Exception> errors, params string[] options)
        {
            SqlParser parser = SqlParser.Parse(sql);
            NormalizationOption option = NormalizationOption.BuildNormalizationOption(options.Length == 0 ? NormalizationOption.DEFAULT_NORMALIZATIONS : options);
            new NormalizationPipeline(option, null, errors).Normalize(parser.GetStatement());
            return new SqlParser(parser.GetStatement()).ToString();
        }

        [Fact]
        public void DefaultRules_TakeNotInRightJoinsAndNumberRepeatedAliases()
        {
            List<Exception> errors = new List<Exception>();
            // RIGHT JOIN turns into LEFT JOIN with the tables swapped, and NOT is pushed inward (=
            // to <>, > to <=). 0 < x becomes x > 0, NOT IS NULL becomes IS NOT NULL, and 1 = 1 is
            // dropped. The second N becomes N1, and COUNT(*) gets an alias.
            Assert.Equal(
                "SELECT c.Name AS N, c.Phone AS N1, COUNT(*) AS COUNT FROM Contacts AS c LEFT JOIN Invoices AS i ON i.ContactID = c.ContactID "
                + "WHERE (i.Status <> 'PAID' OR c.Balance <= 10) AND i.Total > 0 AND i.Type IS NOT NULL GROUP BY c.Name, c.Phone",
                Normalize("SELECT c.Name AS N, c.Phone AS N, COUNT(*) FROM Invoices i RIGHT JOIN Contacts c ON i.ContactID = c.ContactID "
                    + "WHERE NOT (i.Status = 'PAID' AND c.Balance > 10) AND 0 < i.Total AND NOT i.Type IS NULL AND 1 = 1 GROUP BY c.Name, c.Phone", errors));
            Assert.Empty(errors);
        }

        [Fact]
        public void Distinct_LeavesAnInsertWithADistinctSelectAsWritten()
        {
            List<Exception> errors = new List<Exception>();
            // An INSERT whose SELECT is DISTINCT comes out unchanged under the Distinct rule.
            Assert.Equal(
                "INSERT INTO Contacts (Name) SELECT DISTINCT Name FROM Invoices",
                Normalize("INSERT INTO Contacts (Name) SELECT DISTINCT Name FROM Invoices", errors, "Distinct"));
            Assert.Empty(errors);
        }

        [Fact]
        public void ImplicitInnerJoin_TakesTheOnConditionFromTheWhere()
        {
            List<Exception> errors = new List<Exception>();
            // Only the equality between the two tables moves into ON; the other conditions stay in
            // the WHERE.
            Assert.Equal(
                "SELECT i.Total FROM Invoices AS i INNER JOIN Contacts AS c ON c.ContactID = i.ContactID WHERE c.Name = 'Ann'",
                Normalize("SELECT i.Total FROM Invoices i, Contacts c WHERE c.Name = 'Ann' AND c.ContactID = i.ContactID", errors, "ImplicitInnerJoin"));
            // With no equality between the tables the list stays as written.
            Assert.Equal(
                "SELECT i.Total FROM Invoices AS i, Contacts AS c WHERE c.Name = 'Ann'",
                Normalize("SELECT i.Total FROM Invoices i, Contacts c WHERE c.Name = 'Ann'", errors, "ImplicitInnerJoin"));
            Assert.Empty(errors);
        }
    }
}

/*
 * Holds a SQL condition node together with an associated text string.
 */
namespace SalesforceConnector
{
    internal sealed class ConditionEntry
    {
        public EvdeFen.Sql.SqlConditionNode Condition;

        public string Text;
    }
}

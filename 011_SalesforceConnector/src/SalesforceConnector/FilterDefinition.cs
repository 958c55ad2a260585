/*
 * Plain holder for one named filter's expression, operator, value and label strings.
 */
namespace SalesforceConnector
{
    internal sealed class FilterDefinition
    {
        public string Name;

        public string Expression;

        public string Operator;

        public string Value;

        public string Label;
    }
}

/*
 * Holds five string fields describing a query job, with no behavior of its own.
 */
namespace SalesforceConnector {
    internal class QueryParameters {
        internal string Query;
        internal string JobId;
        internal string ObjectName;
        internal string ContentType;
        internal string Action;
    }
}

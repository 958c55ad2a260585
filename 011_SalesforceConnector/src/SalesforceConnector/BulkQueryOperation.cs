using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// A query through the Bulk API v1 (QueryBulk): the same job as a bulk SELECT.
    /// </summary>
    internal class BulkQueryOperation : BulkQueryV1Operation, ICommand
    {
    }
}

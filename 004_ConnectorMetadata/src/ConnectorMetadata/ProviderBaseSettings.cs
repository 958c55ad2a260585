using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Writes the parts of a statement as the workbook reader takes them: the table name, the
    /// WHERE criteria, the ORDER BY and the LIMIT.
    /// </summary>
    internal sealed class ProviderBaseSettings
    {
        public string GetTableName(SqlStatement statement)
        {
            return statement.GetTableName();
        }

        /// <summary>The WHERE text; the evaluation of it is the engine's.</summary>
        public string GetCriteria(SqlStatement statement, TableSchema schema, bool internalNames)
        {
            return statement.GetCriteria() == null ? null : statement.GetCriteria().ToString();
        }

        /// <summary>The ORDER BY text; the engine sorts the rows.</summary>
        public string GetOrderBy(SqlStatement statement, bool internalNames)
        {
            return null;
        }

        /// <summary>The row limit, when the statement has one.</summary>
        public string GetLimit(SqlStatement statement)
        {
            int limit = statement is SqlQueryStatement ? ((SqlQueryStatement)statement).GetLimit() : -1;
            return limit >= 0 ? limit.ToString(System.Globalization.CultureInfo.InvariantCulture) : null;
        }
    }
}

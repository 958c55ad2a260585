using System;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.REST {
    /// <summary>
    /// Builds the INSERT, UPDATE and DELETE commands of a RESTDataAdapter from its SELECT.
    /// </summary>
    public class RESTCommandBuilder : DbCommandBuilder {
        public RESTCommandBuilder() {
            // Identifiers in the generated statements are wrapped in square brackets, for example
            // [Title].
            QuotePrefix = "[";
            QuoteSuffix = "]";
        }

        public RESTCommandBuilder(RESTDataAdapter adapter) : this() {
            DataAdapter = adapter;
        }

        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) {
        }

        protected override string GetParameterName(int parameterOrdinal) {
            // This must stay identical to GetParameterPlaceholder. Ordinal 3 then yields "@p3"
            // both as the parameter name and in the SQL text, so the value binds to its
            // placeholder.
            return "@p" + parameterOrdinal;
        }

        protected override string GetParameterName(string parameterName) {
            return "@" + parameterName;
        }

        protected override string GetParameterPlaceholder(int parameterOrdinal) {
            return "@p" + parameterOrdinal;
        }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
            RESTDataAdapter rest = adapter as RESTDataAdapter;
            if (rest != null) {
                // Only a RESTDataAdapter is subscribed; for any other adapter nothing is attached.
                rest.RowUpdating += (sender, e) => RowUpdatingHandler(e);
            }
        }
    }
}

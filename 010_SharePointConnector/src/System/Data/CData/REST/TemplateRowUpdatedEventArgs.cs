using System.Data;
using System.Data.Common;
using System.Security;

using System.Data.CData.REST;

namespace System.Data.CData.REST {
    /// <summary>
    /// Represents the event data associated with RowUpdated event that occurs after the row is updated.
    /// </summary>
    /// <remarks>
    /// RowUpdatedEventArgs will contain event-specific information, such as a property indicating whether an exception
    /// was generated during the update operation, or handled by the event handler.
    /// </remarks>
    internal sealed class TemplateRowUpdatedEventArgs : RowUpdatedEventArgs {
        /// <summary>
        /// Initializes a new instance of the TemplateRowUpdatedEventArgs class.
        /// </summary>
        public TemplateRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {
        }
    }
}

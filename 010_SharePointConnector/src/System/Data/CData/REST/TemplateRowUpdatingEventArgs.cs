using System.Data;
using System.Data.Common;
using System.Security;

using System.Data.CData.REST;

namespace System.Data.CData.REST {
    /// <summary>
    /// Represents the event data associated with RowUpdating event that occurs before the row is updated.
    /// </summary>
    /// <remarks>
    /// RowUpdatingEventArgs will contain event-specific information, such as the command to be executed
    /// and the row being updated.
    /// </remarks>
    internal sealed class TemplateRowUpdatingEventArgs : RowUpdatingEventArgs {
        /// <summary>
        /// Initializes a new instance of the TemplateRowUpdatingEventArgs class.
        /// </summary>
        public TemplateRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType,DataTableMapping tableMapping) : base(row, command, statementType, tableMapping) {
        }
    }
}

using System.Data.Common;

namespace System.Data.CData.REST {
    /// <summary>
    /// Handles RESTDataAdapter.RowUpdating; the arguments are TemplateRowUpdatingEventArgs.
    /// </summary>
    public delegate void RowUpdatingEventHandler(object sender, RowUpdatingEventArgs e);
}

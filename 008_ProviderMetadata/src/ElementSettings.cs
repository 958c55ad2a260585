namespace ProviderMetadata
{
    /// <summary>
    /// An item made from an element: the settings start as the element row's values, each under
    /// its column's name; readOnly tells whether the item may be changed after that.
    /// </summary>
    internal class ElementSettings : ConnectionSettings
    {
        private readonly EntityAnnotations element;
        private readonly bool readOnly;

        public ElementSettings(EntityAnnotations element, bool readOnly)
        {
            this.element = element;
            this.readOnly = readOnly;
            RowData row = element == null ? null : element.GetRow();
            if (row == null || row.GetColumns() == null)
                return;
            EvdeFen.Sql.ColumnInfo[] columns = row.GetColumns();
            for (int i = 0; i < columns.Length; i++)
            {
                if (columns[i] == null)
                    continue;
                object value = row.GetValue(i);
                Tr(columns[i].GetColumnName(), value == null ? null : value.ToString());
            }
        }
    }
}

namespace SharePointDataProvider
{
    /// <summary>
    /// spsAddListColumn: adds a column to a list (Lists UpdateList, newFields).
    /// </summary>
    internal class AddListColumnOperation : ListColumnOperation
    {
        protected override string FieldsParameter
        {
            get { return "newFields"; }
        }
    }
}

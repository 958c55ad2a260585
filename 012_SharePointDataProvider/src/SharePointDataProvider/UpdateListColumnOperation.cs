namespace SharePointDataProvider
{
    /// <summary>
    /// spsUpdateListColumn: changes a column of a list (Lists UpdateList, updateFields).
    /// </summary>
    internal class UpdateListColumnOperation : ListColumnOperation
    {
        protected override string FieldsParameter
        {
            get { return "updateFields"; }
        }
    }
}

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDeleteListColumn: removes a column of a list (Lists UpdateList, deleteFields).
    /// </summary>
    internal class DeleteListColumnOperation : ListColumnOperation
    {
        protected override string FieldsParameter
        {
            get { return "deleteFields"; }
        }

        /// <summary>The Field element of the column: its name alone.</summary>
        protected override string FieldXml()
        {
            return "<Field Name=\"" + SecurityElementEscape(In("columnname")) + "\" />";
        }
    }
}

namespace SharePointDataProvider
{
    /// <summary>
    /// The fields of the list a version view is made from: the same GetList call as
    /// spsDescribeList, on the original list the caller puts in "list".
    /// </summary>
    internal class ListFieldsOperation : ListItemsOperation
    {
    }
}

namespace SharePointDataProvider
{
    /// <summary>
    /// The versions of one list item on SharePoint Online: _api/web/lists/GetByTitle(list)/items(itemid)/versions.
    /// </summary>
    internal class OnlineItemVersionsOperation : RestJsonOperation
    {
        protected override string Address()
        {
            return SiteUrl() + "_api/web/lists/GetByTitle('" + (In("list") ?? "").Replace("'", "''") + "')/items(" + In("itemid") + ")/versions";
        }
    }
}

namespace EvdeFen.Sql
{
    /// <summary>
    /// Where the next page of a paged result starts: a token or an offset, and its size.
    /// </summary>
    public class PageInfo
    {
        private readonly string nextPageToken;
        private readonly int offset;
        private readonly int pageSize;

        public PageInfo(string nextPageToken, int offset, int pageSize)
        {
            this.nextPageToken = nextPageToken;
            this.offset = offset;
            this.pageSize = pageSize;
        }

        public string GetNextPageToken()
        {
            return nextPageToken;
        }

        public int GetOffset()
        {
            return offset;
        }

        public int GetPageSize()
        {
            return pageSize;
        }
    }
}

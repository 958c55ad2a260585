/*
 * Holds the data taken from one list response: list, item and web identifiers, a URL and a file
 * name, each kept in its own TextBuffer, plus a total count and a completion flag. The constructor
 * starts the count at 0 and the flag at false, so a new instance reports a zero total and not
 * complete until SetTotalCount and SetComplete are called. Getters return M() of each buffer and
 * setters pass the value to D().
 */
namespace SharePointConnector {
    internal sealed class ListResponseData {
        public ListResponseData() {
            this.totalCount = 0L;
            this.complete = false;
        }

        public string GetListId() {
            return this.listId.M();
        }

        public string GetItemId() {
            return this.itemId.M();
        }

        public string GetWebId() {
            return this.webId.M();
        }

        public string GetUrl() {
            return this.url.M();
        }

        public string GetFileName() {
            return this.fileName.M();
        }

        public long GetTotalCount() {
            return this.totalCount;
        }

        public bool IsComplete() {
            return this.complete;
        }

        public void SetListId(string a) {
            this.listId.D(a);
        }

        public void SetItemId(string a) {
            this.itemId.D(a);
        }

        public void SetWebId(string a) {
            this.webId.D(a);
        }

        public void SetFileName(string a) {
            this.fileName.D(a);
        }

        public void SetUrl(string a) {
            this.url.D(a);
        }

        public void SetTotalCount(long a) {
            this.totalCount = a;
        }

        public void SetComplete(bool a) {
            this.complete = a;
        }

        /// <summary>
        /// totalCount is a long, so it can hold totals beyond the int range.
        /// </summary>
        private long totalCount;
        /// <summary>
        /// complete changes only through SetComplete.
        /// </summary>
        private bool complete;
        private TextBuffer listId = new TextBuffer();
        private TextBuffer itemId = new TextBuffer();
        private TextBuffer webId = new TextBuffer();
        private TextBuffer fileName = new TextBuffer();
        private TextBuffer url = new TextBuffer();
    }
}

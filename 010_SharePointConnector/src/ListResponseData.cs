namespace SharePointConnector {
    internal sealed class ListResponseData {
        public ListResponseData() {
            this.totalCount = 0L;
            this.complete = false;
        }

        public string GetListId() {
            string result = this.listId.M();
            return result;
        }

        public string GetItemId() {
            string result = this.itemId.M();
            return result;
        }

        public string GetWebId() {
            string result = this.webId.M();
            return result;
        }

        public string GetUrl() {
            string result = this.url.M();
            return result;
        }

        public string GetFileName() {
            string result = this.fileName.M();
            return result;
        }

        public long GetTotalCount() {
            long result = this.totalCount;
            return result;
        }

        public bool IsComplete() {
            bool result = this.complete;
            return result;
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

        private long totalCount;
        private bool complete;
        private TextBuffer listId = new TextBuffer();
        private TextBuffer itemId = new TextBuffer();
        private TextBuffer webId = new TextBuffer();
        private TextBuffer fileName = new TextBuffer();
        private TextBuffer url = new TextBuffer();
    }
}

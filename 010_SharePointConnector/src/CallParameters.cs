namespace SharePointConnector {
    internal sealed class CallParameters {
        public CallParameters() {
            this.position = 0;
        }

        public string GetName() {
            string result = this.name.M();
            return result;
        }

        public string GetTitle() {
            string result = this.title.M();
            return result;
        }

        public string GetValue() {
            string result = this.value.M();
            return result;
        }

        public string GetKey() {
            string result = this.key.M();
            return result;
        }

        public string GetPath() {
            string result = this.path.M();
            return result;
        }

        public int GetPosition() {
            int result = this.position;
            return result;
        }

        public void SetName(string a) {
            this.name.D(a);
        }

        public void SetTitle(string a) {
            this.title.D(a);
        }

        public void SetLabel(string a) {
            this.label.D(a);
        }

        public void SetValue(string a) {
            this.value.D(a);
        }

        public void SetKey(string a) {
            this.key.D(a);
        }

        public void SetPath(string a) {
            this.path.D(a);
        }

        public void SetPosition(int a) {
            this.position = a;
        }

        private int position;
        private TextBuffer name = new TextBuffer();
        private TextBuffer title = new TextBuffer();
        private TextBuffer label = new TextBuffer();
        private TextBuffer value = new TextBuffer();
        private TextBuffer key = new TextBuffer();
        private TextBuffer path = new TextBuffer();
    }
}

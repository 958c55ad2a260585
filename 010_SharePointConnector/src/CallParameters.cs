/*
 * Holds one set of call values: six text fields (name, title, label, value, key and path), each
 * kept in its own TextBuffer, plus an integer position that starts at zero. Each getter returns
 * M() of its buffer and each setter passes the argument to D() on it, so the class only routes
 * values to and from the buffers.
 */
namespace SharePointConnector {
    internal sealed class CallParameters {
        public CallParameters() {
            this.position = 0;
        }

        public string GetName() {
            return this.name.M();
        }

        public string GetTitle() {
            return this.title.M();
        }

        public string GetValue() {
            return this.value.M();
        }

        public string GetKey() {
            return this.key.M();
        }

        public string GetPath() {
            return this.path.M();
        }

        public int GetPosition() {
            return this.position;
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

        /// <summary>
        /// position is a plain int rather than a buffer; the constructor sets it to 0, which is
        /// also its default value.
        /// </summary>
        private int position;
        /// <summary>
        /// Every buffer is created together with the instance and never reassigned, so the getters
        /// and setters always have a buffer to work on.
        /// </summary>
        private TextBuffer name = new TextBuffer();
        private TextBuffer title = new TextBuffer();
        private TextBuffer label = new TextBuffer();
        private TextBuffer value = new TextBuffer();
        private TextBuffer key = new TextBuffer();
        private TextBuffer path = new TextBuffer();
    }
}

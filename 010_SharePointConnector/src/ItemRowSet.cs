using System;

namespace SharePointConnector {
    internal sealed class ItemRowSet : System.ICloneable {
        public ItemRowSet() {
            this.index = 0;
        }

        public int GetCount() {
            int result = this.ids.h();
            return result;
        }

        public string GetId() {
            string result = this.ids.w(this.index);
            return result;
        }

        public string GetValue() {
            string result = this.values.w(this.index);
            return result;
        }

        public string GetLabel() {
            string result = this.labels.w(this.index);
            return result;
        }

        public void Resize(int a) {
            this.ids.l(a);
            this.values.l(a);
            this.labels.l(a);
        }

        public void SetIndex(int a) {
            this.index = a;
        }

        public void SetId(string a) {
            this.ids.NC(this.index, a);
        }

        public void SetValue(string a) {
            this.values.NC(this.index, a);
        }

        public void AddRow() {
            this.Resize(this.GetCount() + 1);
            this.index = this.GetCount() - 1;
        }

        public object Clone() {
            object result = MemberwiseClone();
            return result;
        }

        private int index;
        private IndexedStringList ids = new IndexedStringList();
        private IndexedStringList values = new IndexedStringList();
        private IndexedStringList labels = new IndexedStringList();
    }
}

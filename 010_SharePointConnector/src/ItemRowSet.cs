/*
 * Stores rows of id, value and label strings in three parallel IndexedStringList instances that
 * share one cursor, index. Resize passes the same size to all three lists. The getters and setters
 * read or write the entry at the cursor. AddRow grows the set and moves the cursor to the new last
 * position, so the setters called after it fill that row.
 */
using System;

namespace SharePointConnector {
    internal sealed class ItemRowSet : System.ICloneable {
        public ItemRowSet() {
            this.index = 0;
        }

        /// <summary>
        /// The count is taken from ids alone; Resize is what gives the other two lists the same
        /// size.
        /// </summary>
        public int GetCount() {
            return this.ids.h();
        }

        public string GetId() {
            return this.ids.w(this.index);
        }

        public string GetValue() {
            return this.values.w(this.index);
        }

        public string GetLabel() {
            return this.labels.w(this.index);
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
            // Example: with two rows, Resize(3) runs and the cursor is then set from GetCount()
            // read after the resize, which places it on the last position.
            this.Resize(this.GetCount() + 1);
            this.index = this.GetCount() - 1;
        }

        /// <summary>
        /// MemberwiseClone copies field references, so a clone shares the three lists with the
        /// original and only its cursor is independent.
        /// </summary>
        public object Clone() {
            return MemberwiseClone();
        }

        private int index;
        private IndexedStringList ids = new IndexedStringList();
        private IndexedStringList values = new IndexedStringList();
        private IndexedStringList labels = new IndexedStringList();
    }
}

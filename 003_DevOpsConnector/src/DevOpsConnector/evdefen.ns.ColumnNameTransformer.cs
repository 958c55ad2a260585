/*
 * Rewrites result column names for a sync. When a maximum length or uniqueness is requested, each
 * name goes through AliasAssigner.A. When a pattern is set, the result is then filtered through a
 * MaskPattern. The three setters configure the filter before TransformColumns runs. If nothing is
 * configured, TransformColumns hands back the same columns array; otherwise it fills a new
 * TransformedColumns array in the same order. This class never alters row data.
 */
namespace DevOpsConnector {
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class ColumnNameTransformer : ISyncFilter {
        private int maxLength = 0;
        private bool makeUnique = false;
        private string pattern = null;

        public ColumnNameTransformer() {

        }

        public void SetMaxLength(int ah) {
            this.maxLength = ah;
        }

        public void SetMakeUnique(bool b) {
            this.makeUnique = b;
        }

        public void SetPattern(string s2) {
            this.pattern = s2;
        }

        public void TransformColumns(TransformEventArgs args) {
            // Aliasing is on for any positive maxLength. A maxLength of zero or below, with
            // makeUnique false, skips it.
            bool assignAliases = (this.maxLength > 0) || this.makeUnique;
            bool applyPattern = !StringUtil.QL(this.pattern);
            if (!assignAliases && !applyPattern) {
                args.TransformedColumns = args.Columns;
                return;
            }
            var count = args.Columns.Length;
            args.TransformedColumns = new ColumnInfo[count];
            // The mask, alias dictionary and table are created lazily and live only for this call.
            // Every column of one call shares them, and nothing carries over to the next call.
            MaskPattern mask = null;
            CacheDictionary<string, string> assigned = null;
            SqlTable table = null;
            for (int i = 0; i < count; i++) {
                ColumnInfo column = args.Columns[i];
                // An existing alias is used as the starting text in preference to the column name.
                string columnname = column.GetColumnAlias() == null ? column.GetColumnName() : column.GetColumnAlias();
                if (assignAliases) {
                    if (assigned == null) {
                        assigned = new CacheDictionary<string, string>();
                    }
                    if (table == null) {
                        table = new SqlTable("");
                    }
                    columnname = AliasAssigner.A(assigned, table, columnname, this.maxLength, this.makeUnique);
                    // Each assigned name goes back into the shared dictionary through assigned.c
                    // before the next column is aliased. Its key is the table's full name plus the
                    // bracketed StringUtil.Tj text.
                    assigned.c(table.GetFullName() + "[" + StringUtil.Tj(columnname) + "]", columnname);
                }
                if (applyPattern) {
                    if (mask == null) {
                        mask = new MaskPattern(this.pattern);
                    }
                    // The pattern runs after aliasing, so it can still shorten or change an
                    // aliased name.
                    columnname = mask.Apply(columnname);
                }
                // The original column name is kept, and the rewritten text is passed alongside it.
                args.TransformedColumns[i] = MetaInfo.CreateFrom(column.GetOrdinal(),
                    column.GetTableName(),
                    column.GetTableAlias(),
                    column.GetColumnName(),
                    columnname,
                    column);
            }
        }

        public void TransformRows(TransformEventArgs args) {
        }
    }
}

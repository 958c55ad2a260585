/*
 * Renders SQL fragments for SQLite-style output: rename-table statements, column definitions,
 * primary-key constraints and rename-column actions. Identifiers pass through EncodeIdentifier,
 * which doubles embedded double quotes, and then through the shared static RebuildOptions, which
 * GetRebuildOptions also returns. Build and BuildAlterAction return null for any statement or
 * action they do not handle.
 */
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Linq;

using EvdeFen.Sql;

namespace DevOpsConnector {
    internal class SqliteDialect : EvdeFen.Sql.Dialect {

        private static EvdeFen.Sql.RebuildOptions rebuildOptions = new EvdeFen.Sql.RebuildOptions("\"{0}\"", "@{0}", false, true, false, false, false);

        /// <summary>
        /// Only an ALTER TABLE with a rename-table action produces text, in the form RENAME TABLE
        /// old TO new with both names quoted. The old name is left out when the statement has no
        /// table.
        /// </summary>
        public virtual string Build(EvdeFen.Sql.SqlStatement a) {
            if ((a is EvdeFen.Sql.SqlAlterTableStatement)) {
                EvdeFen.Sql.SqlAlterTableStatement alterStatement = (EvdeFen.Sql.SqlAlterTableStatement)a;
                EvdeFen.Sql.AlterTableAction action = alterStatement.GetAlterTableAction();
                if ((action is EvdeFen.Sql.ReNameTableAction)) {
                    EvdeFen.Sql.ReNameTableAction reNameAction = (EvdeFen.Sql.ReNameTableAction)action;
                    SqlTextBuilder kB = new SqlTextBuilder();
                    kB.Append("RENAME TABLE ");
                    if (a.GetTable() != null) {
                        // owner.table
                        kB.Append(BuildTableName(a.GetTable()));
                    }

                    kB.Append(" TO ");
                    kB.Append(BuildTableName(reNameAction.GetNameToTable()));

                    return kB.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Emits the quoted name and the type text, then NOT NULL when the column is not nullable
        /// or is a key, so a nullable key column still gets NOT NULL. UNIQUE, then IDENTITY for a
        /// non-empty AutoIncrement, then DEFAULT with the raw default text follow in that order.
        /// </summary>
        public override string BuildColumnDefinition(EvdeFen.Sql.SqlColumnDefinition col) {
            SqlTextBuilder sb = new SqlTextBuilder();
            sb.Append(QuoteIdentifier(col.ColumnName));
            sb.Append(" ").Append(EvdeFen.Sql.DialectUtilities.AppendDataType(col.DataType, col.ColumnSize, col.Scale));
            if (!(col.IsNullable && !(col.IsKey))) {
                sb.Append(" NOT NULL");

            }
            if (col.IsUnique) {
                sb.Append(" UNIQUE");
            }
            if (!StringUtil.IsNullOrEmpty(col.AutoIncrement)) {
                sb.Append(" IDENTITY");
            }

            if ((!StringUtil.IsNullOrEmpty(col.DefaultValue))) {
                sb.Append(" DEFAULT ").Append(col.DefaultValue);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gathers every key column into one PRIMARY KEY clause in list order; for example, keys id
        /// and name give PRIMARY KEY(id, name) with each name quoted. With no key columns, the base
        /// dialect decides the result.
        /// </summary>
        public override string BuildTableConstraint(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition> list) {
            SqlTextBuilder primaryKeyClause = new SqlTextBuilder();
            foreach (EvdeFen.Sql.SqlColumnDefinition scd in list) {
                if (scd.IsKey) {
                    if (primaryKeyClause.Length() > 0) {
                        primaryKeyClause.Append(", ");
                    }
                    primaryKeyClause.Append(QuoteIdentifier(scd.ColumnName));
                }
            }

            if (primaryKeyClause.Length() > 0) {
                primaryKeyClause.Insert(0, "PRIMARY KEY(");
                primaryKeyClause.Append(")");
                return primaryKeyClause.ToString();
            } else {
                return base.BuildTableConstraint(list);
            }
        }

        /// <summary>
        /// Handles only the rename-column option. It casts the action to ReNameColumnAction and
        /// yields RENAME old TO new with both column names quoted.
        /// </summary>
        public override string BuildAlterAction(EvdeFen.Sql.AlterAction action) {
            if ((action is EvdeFen.Sql.AlterTableAction)) {
                EvdeFen.Sql.AlterTableAction topAction = (EvdeFen.Sql.AlterTableAction)action;
                if (EvdeFen.Sql.SqlAlterOptions.RENAME_COLUMN == topAction.GetAlterOption()) {
                    SqlTextBuilder sb = new SqlTextBuilder();
                    sb.Append(" RENAME ");
                    EvdeFen.Sql.ReNameColumnAction renameAction = (EvdeFen.Sql.ReNameColumnAction)action;
                    sb.Append(QuoteIdentifier(renameAction.GetSrcColumn().GetColumnName()));
                    sb.Append(" TO ");
                    sb.Append(QuoteIdentifier(renameAction.GetNameToColumn().GetColumnName()));
                    return sb.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Quotes each non-null name part. The first three parts keep their order, and any later
        /// part i is inserted at position i - 3, so parts a, b, c, d become d.a.b.c. The parts are
        /// joined with the dot token.
        /// </summary>
        private string BuildTableName(EvdeFen.Sql.SqlTable table) {
            ItemList<string> inverted = new ItemList<string>();
            string[] parts = table.GetParts();
            for (int i = 0; i < parts.Length; i++) {
                string part = parts[i];
                if (part != null) {
                    string converted = QuoteIdentifier(part);
                    if (i < 3) {
                        inverted.Add(converted);
                    } else {
                        inverted.InsertAt(i - 3, converted);
                    }
                }
            }
            string repl = StringUtil.Join(EvdeFen.Sql.SqlToken.Dot.Value, inverted);
            return repl;
        }

        private string QuoteIdentifier(string s) {
            return rebuildOptions.QuoteIdentifierWithDot(EncodeIdentifier(s, "\"", "\""));
        }

        /// <summary>
        /// A null or empty s is returned unchanged, and so is any s when a quote string is empty;
        /// null quotes default to double quotes. Each character equal to the end quote's first
        /// character is doubled, so ab"c becomes ab""c.
        /// </summary>
        public override string EncodeIdentifier(string s, string startQuote, string endQuote) {
            if (StringUtil.IsNullOrEmpty(s)) {
                return s;
            }
            if (startQuote != null && startQuote.Length == 0 || endQuote != null && endQuote.Length == 0) {
                return s;
            }
            if (startQuote == null || null == endQuote) {
                startQuote = "\"";
                endQuote = "\"";
            }
            char cStartQuote = startQuote[0];
            char cEndQuote = endQuote[0];

            SqlTextBuilder result = new SqlTextBuilder();
            for (int i = 0; i < s.Length; i++) {
                char ch = s[i];
                if (ch == cEndQuote) {
                    result.Append(ch); // escaped mark
                }
                result.Append(ch);
            }
            return result.ToString();
        }

        public override EvdeFen.Sql.RebuildOptions GetRebuildOptions() {
            return rebuildOptions;
        }
    }
}

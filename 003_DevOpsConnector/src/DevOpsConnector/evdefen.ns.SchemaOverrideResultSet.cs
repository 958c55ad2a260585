/*
 * Overlays user column definitions and a column group onto another result set's metadata, and
 * converts values where a definition changes a column's data type. GetMetadata builds the adjusted
 * column list once and, as a side effect, fills the ConverterTable. Both GetValue overloads call
 * GetMetadata first, so the table exists before any read. Navigation, counts and paging pass to
 * the inner set unchanged. A column is rebuilt only when something differs, and a final pass
 * widens large non-key columns of type 16 when options.o is positive.
 */
namespace DevOpsConnector {
    using System;
    using System.Security.Cryptography;
    using EvdeFen.Sql;


    internal sealed class SchemaOverrideResultSet : IResultSet {
        private ColumnGroup columnGroup;
        private SqlCollection<SqlColumnDefinition> definitions;
        private ColumnInfo[] columns;
        private IResultSet inner;
        /// <summary>
        /// Stays null until GetMetadata finds a definition that changes a data type. While it is
        /// null, every read goes straight to the inner set.
        /// </summary>
        private ConverterTable converters;
        /// <summary>
        /// When true, every column is rebuilt with its key flag off, whatever the definitions or
        /// group say.
        /// </summary>
        private bool clearKeys;
        private MergeOptions options;

        public SchemaOverrideResultSet(
            IResultSet rs, ColumnGroup group, SqlCollection<SqlColumnDefinition> defs, MergeOptions yvf, bool flag) {
            this.inner = rs;
            this.columnGroup = group;
            this.definitions = defs;
            this.columns = null;
            this.options = yvf;
            this.clearKeys = flag;
        }

        public bool Previous() {
            return this.inner.Previous();
        }

        public bool Next() {
            return this.inner.Next();
        }

        public bool Absolute(int i) {
            return this.inner.Absolute(i);
        }

        public void Close() {
            this.inner.Close();
        }

        public ColumnInfo[] GetMetadata() {
            ColumnInfo[] val;
            {
                if (this.columns == null) {
                    // With neither definitions nor a group, the inner metadata is used as is, but
                    // the size pass below still runs.
                    if ((this.columnGroup != null) || (this.definitions != null)) {
                        ItemList<ColumnInfo> list = new ItemList<ColumnInfo>();
                        ColumnInfo[] innerColumns = this.inner.GetMetadata();
                        for (int i = 0; i < innerColumns.Length; i++) {
                            ColumnInfo column = innerColumns[i];
                            // Matching uses the inner column name; the first definition for which
                            // StringUtil.yr returns true against its ColumnName is used.
                            SqlColumnDefinition definition = this.FindColumnDefinition(column.GetColumnName());
                            ColumnInfo groupColumn = null;
                            {
                                if (this.columnGroup != null) {
                                    // groupColumn stays null unless the group's P check passes for
                                    // this column name.
                                    groupColumn = ((ColumnInfoMap<ColumnInfo>)this.columnGroup).P(column.GetColumnName()) ? this.columnGroup.b(column.GetColumnName()) : null;
                                }
                            }
                            // A column is copied unchanged unless a definition names it, the group
                            // disagrees about its key flag, or clearKeys is set.
                            if ((definition != null)
                                    || ((groupColumn != null) &&
                                            (column.GetIsKey() != groupColumn.GetIsKey()))
                                    || this.clearKeys) {
                                // Key precedence is the definition first, then the group, then the
                                // inner flag; clearKeys overrides all three.
                                bool flag = column.GetIsKey();
                                if (definition != null) {
                                    flag = definition.IsKey;
                                } else if (groupColumn != null) {
                                    flag = groupColumn.GetIsKey();
                                }
                                if (this.clearKeys) {
                                    flag = false;
                                }
                                int num = column.GetDataType();
                                if ((definition != null) && !StringUtil.QL(definition.DataType)) {
                                    // A converter is registered only when the mapped type differs
                                    // from the inner type. A definition naming the same type
                                    // leaves reads untouched.
                                    if (num != TypeNameMapper.n(definition.DataType)) {
                                        num = TypeNameMapper.n(definition.DataType);
                                        if (this.converters == null) {
                                            // Sized by the inner column count, which must exceed
                                            // every ordinal later passed to Set.
                                            this.converters = new ConverterTable(
                                                this.inner.GetMetadata().Length);
                                        }
                                        // Stored under the column's ordinal and the new type,
                                        // converting from the old type to the new one. Example:
                                        // inner column 2 of type 1, redefined so TypeNameMapper.n
                                        // gives 16, stores a HexStringConverter at 2 * 19 + 14 =
                                        // 52. GetValue looks the slot up by position, so this
                                        // relies on ordinals matching positions.
                                        this.converters.Set(column.GetOrdinal(), num,
                                            ValueConverterFactory.CreateFor(column.GetDataType(), num));
                                    }
                                }
                                int columnSize = column.GetColumnSize();
                                int precision = column.GetPrecision();
                                if ((definition != null) && !StringUtil.QL(definition.ColumnSize)) {
                                    // The single ColumnSize value sets both size and precision,
                                    // with 255 passed to StringUtil.P as its second argument.
                                    columnSize = StringUtil.P(definition.ColumnSize, 255);
                                    precision = StringUtil.P(definition.ColumnSize, 255);
                                }
                                int i1 = column.GetScale();
                                if ((definition != null) && !StringUtil.QL(definition.Scale)) {
                                    i1 = StringUtil.P(definition.Scale, 0);
                                }
                                // All other attributes carry over from the inner column, including
                                // extra info copied through InfoUtilities.CloneExtraInfo.
                                list.Add(new MetaInfo(column.GetOrdinal(),
                                    column.GetCatalogName(),
                                    column.GetSchemaName(),
                                    column.GetTableName(),
                                    column.GetTableAlias(),
                                    column.GetColumnName(),
                                    column.GetColumnAlias(),
                                    num,
                                    column.GetBinaryDataType(),
                                    columnSize,
                                    precision,
                                    i1,
                                    column.GetIsDbGenerated(),
                                    column.GetIsOwnedByDB(),
                                    column.GetIsHidden(),
                                    column.GetIsNullable(),
                                    column.GetIsReadonly(),
                                    flag,
                                    column.GetIsAutoIncrement(),
                                    column.GetDescription(),
                                    column.GetReference(),
                                    InfoUtilities.CloneExtraInfo(column)));
                            } else {
                                list.Add(column);
                            }
                        }
                        this.columns = list.ToArray();
                    } else {
                        this.columns = this.inner.GetMetadata();
                    }
                    // Runs on whichever list the first pass produced, so a column redefined to
                    // type 16 is affected too.
                    if (this.options.o > 0) {
                        ItemList<ColumnInfo> list2 = new ItemList<ColumnInfo>();
                        ColumnInfo[] u = this.columns;
                        for (int i = 0; i < u.Length; i++) {
                            ColumnInfo column = u[i];
                            // Example: with options.o of 4000, a non-key type 16 column of size
                            // 8000 is reported with size int.MaxValue (0x7fffffff). A column of
                            // size 4000, or a key column, keeps its size.
                            if ((column.GetDataType() == 16) && !column.GetIsKey() &&
                                    (column.GetColumnSize() > this.options.o)) {
                                list2.Add(new MetaInfo(column.GetOrdinal(),
                                    column.GetCatalogName(),
                                    column.GetSchemaName(),
                                    column.GetTableName(),
                                    column.GetTableAlias(),
                                    column.GetColumnName(),
                                    column.GetColumnAlias(),
                                    column.GetDataType(),
                                    column.GetBinaryDataType(),
                                    0x7fffffff,
                                    column.GetPrecision(),
                                    column.GetScale(),
                                    column.GetIsDbGenerated(),
                                    column.GetIsOwnedByDB(),
                                    column.GetIsHidden(),
                                    column.GetIsNullable(),
                                    column.GetIsReadonly(),
                                    column.GetIsKey(),
                                    column.GetIsAutoIncrement(),
                                    column.GetDescription(),
                                    column.GetReference(),
                                    InfoUtilities.CloneExtraInfo(column)));
                            } else {
                                list2.Add(column);
                            }
                        }
                        this.columns = list2.ToArray();
                    }
                }
            }
            val = this.columns;
            return val;
        }

        public Object GetValue(int i) {
            {
                IValueConverter2 fp;
                // Calling GetMetadata first guarantees the converter table has been built before
                // it is checked.
                ColumnInfo[] metadata = this.GetMetadata();
                if (this.converters != null) {
                    // The lookup uses the reported, possibly overridden, type of column i.
                    fp = this.converters.Get(i, metadata[i].GetDataType());
                    if (fp != null) {
                        // For a pass-through entry, the inner set is asked for the value already
                        // in the new type, so the inner set does the conversion.
                        if (ValueConverterFactory.PassThrough.Equals(fp)) {
                            return this.inner.GetValue(i,
                                metadata[i].GetDataType());
                        } else {
                            // Other converters receive the inner set's untyped value together with
                            // the merge options.
                            return fp.ConvertValue(
                                this.inner.GetValue(i), this.options);
                        }
                    }
                }
            }
            // With no converter table or an empty slot, the inner value is returned as is.
            return this.inner.GetValue(i);
        }

        public Object GetValue(int i, int j) {
            {
                IValueConverter2 fp;
                // Called only for its side effect of building the converter table.
                this.GetMetadata();
                if (this.converters != null) {
                    // Here the caller's type code j picks the slot, not the column's reported
                    // type.
                    fp = this.converters.Get(i, j);
                    // A pass-through or empty slot falls through to the inner typed read below.
                    if ((fp != null) && !ValueConverterFactory.PassThrough.Equals(fp)) {
                        return fp.ConvertValue(this.inner.GetValue(i), this.options);
                    }
                }
            }
            return this.inner.GetValue(i, j);
        }

        public int GetColumnCount() {
            return this.inner.GetColumnCount();
        }

        public int GetRowsAffected() {
            return this.inner.GetRowsAffected();
        }

        public void AddNextPageWatcher(INextPageWatcher onpw) {
            this.inner.AddNextPageWatcher(onpw);
        }

        /// <summary>
        /// Returns null when no definitions were supplied or none matches.
        /// </summary>
        private SqlColumnDefinition FindColumnDefinition(string s) {
            if (this.definitions != null) {
				foreach (SqlColumnDefinition sqlcolumndefinition in this.definitions) {
					if (StringUtil.yr(s, sqlcolumndefinition.ColumnName)) {
						return sqlcolumndefinition;
					}
				}
            }
            return null;
        }
    }
}

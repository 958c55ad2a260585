using System;

namespace bj210Q {
    /// <summary>ListColumns: o the columns found; BY names the schema file of each table.</summary>
    abstract class ListColumnsOperationBase : TableOperation {
        public FMq<ListedColumn> o = new FMq<ListedColumn>();

        public virtual StringMap BY() { return new StringMap(); }

        /// <summary>Reads the columns of the table's schema file (named by BY, else the table's own script TableName.rsd) into o.</summary>
        public void h() {
            string file = (string)BY().Get(this.TableName.ToLowerInvariant());
            if (file == null && RsdSchema.Exists(this.TableName + ".rsd")) {
                file = this.TableName + ".rsd";
            }
            if (file != null) {
                foreach (var column in RsdSchema.Columns(file)) {
                    o.Add(column);
                }
            }
        }

        /// <summary>Pushes the columns in o as result rows.</summary>
        public void E() {
            foreach (var column in o) {
                Context.SetOutputValue("ColumnName", column.u);
                Context.SetOutputValue("DataType", column.A);
                Context.SetOutputValue("ReadOnly", column.cgs ? "true" : "false");
                foreach (var key in column.ExtraNames) {
                    Context.SetOutputValue(key, (string)column.MF().Get(key));
                }
                Context.PushRow();
            }
        }

        public override void BC() {
            h();
            Execute();
            E();
        }

        public override void OnRow(ValueRow row) { }

        /// <summary>A table with a script of its own (TableName.rsd) has its columns in the script's info.</summary>
        public override void RunStep(OperationContext context) {
            SetUp(context);
            if (RsdSchema.Exists(this.TableName + ".rsd")) {
                h();
                E();
                return;
            }
            BB();
            BC();
        }
    }
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class FormulaColumnBase {
		/// <summary>
		/// Binds a formula column to the rows of one execution.
		/// </summary>
		internal class RowBinderBase {
			public RowBinderBase(ColumnInfo columnInfo, ExecutionContext context) {
			}

			/// <summary>
			/// The base binder keeps no per-row state and returns null.
			/// </summary>
			public virtual CountingValue InitRowState(ReaderRequest rows, int index, bool flag) {
				return default(CountingValue);
			}

			/// <summary>
			/// By default the value passes through unchanged, whatever the state.
			/// </summary>
			public virtual ResultValue BindValue(CountingValue state, ResultValue value) {
				return value;
			}
		internal dynamic R() { throw new NotImplementedException("RowBinderBase.R"); }
		}

		protected virtual FormulaColumnBase.RowBinderBase CreateBinder(ColumnBinding binding, ExecutionContext context) {
			return default(FormulaColumnBase.RowBinderBase);
		}
		internal FormulaColumnBase(params object[] args) { }
	}
}

/*
 * Collects pivot cells per row. The binder keeps a BindingMap on the row state, keyed by
 * PivotResultSet.ToCellKey of each pivot value. PivotResultSet.LoadRow later reads that map back
 * with keys built the same way.
 */
namespace DevOpsConnector {

internal sealed class PivotColumnBuilder : FormulaColumnBase {

	public PivotColumnBuilder(EvdeFen.Sql.SqlFormulaColumn formulaColumn, RowContext context) : base(formulaColumn, context) {
	}

	protected override FormulaColumnBase.RowBinderBase CreateBinder(ColumnBinding binding, ExecutionContext context) {
		return new PivotColumnBuilder.PivotRowBinder(binding.HY(-1, 1), context);
	}

	private sealed class PivotRowBinder : FormulaColumnBase.RowBinderBase {

		public PivotRowBinder(EvdeFen.Sql.ColumnInfo columnInfo, ExecutionContext context) : base(columnInfo, context) {
		}

		public override CountingValue InitRowState(ReaderRequest rows, int index, bool flag) {
			CountingValue state = base.InitRowState(rows, index, flag);
			// With no row at index, the state gets a fresh BindingMap for BindValue to fill.
			bool hasRow = rows.Count > index;
			if (!hasRow) {
				BindingMap bindings = new BindingMap(this.R());
				state.KA(bindings);
			}
			return state;
		}

		public override ResultValue BindValue(CountingValue state, ResultValue value) {
			// value must be a row group whose item 0 is the pivot value and item 1 the cell value.
			// Each distinct key gets one binding, created the first time it appears and reused
			// afterwards.
			IRowGroupList row = (IRowGroupList)(object)value;
			ResultValue pivotValue = row.gj(0);
			ResultValue cellValue = row.gj(1);
			CellKey key = PivotResultSet.ToCellKey(pivotValue);
			BindingMap bindings = (BindingMap)state.Kf();
			CellBinding binding;
			if (!bindings.ContainsKey(key)) {
				binding = new OffsetBinding(0, true, key);
				bindings.sW(key, binding);
			}
			else {
				binding = bindings.Yg(key);
			}
			binding.Ws(cellValue);
			return state;
		}
	}
}

}

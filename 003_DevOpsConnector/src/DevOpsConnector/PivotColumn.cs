/*
 * Pivots one source column into one output column per pivot value. The formula's first parameter
 * names the aggregation, and the marker name selects count aggregation; the remaining parameters
 * are the pivot values. BuildColumnInfos copies type details from the first context's column into
 * each output column. Initialize creates the PivotResultSet with the pivot values and the count
 * flag. Each CreateResultSet call loads the request's last row into that single result set and
 * returns it.
 */
using System;

namespace DevOpsConnector {

internal sealed class PivotColumn : TableSourceBase {

	private bool countAggregation;

	private ItemList<string> pivotValues;

	private PivotResultSet resultSet;

	public PivotColumn(EvdeFen.Sql.SqlFormulaColumn formulaColumn, RowContext context, ItemList<EvdeFen.Sql.SqlTable> tables) : base(formulaColumn.GetAlias(), context) {
		this.ParseParameters(formulaColumn);
	}

	private void ParseParameters(EvdeFen.Sql.SqlFormulaColumn formulaColumn) {
		// At least two parameters are required: the aggregation name and one pivot value.
		bool valid = formulaColumn.GetParameters() != null && !(formulaColumn.GetParameters().Size() < 2);
		if (!valid) {
			throw new Exception("Wrong pivot data.");
		}
		this.pivotValues = new ItemList<string>();
		for (int i = 1; i < formulaColumn.GetParameters().Size(); ++i) {
			EvdeFen.Sql.SqlExpression parameter = formulaColumn.GetParameters().Get(i);
			// Each pivot value is taken as a column name, so every parameter after the first must
			// be an SqlColumn.
			string columnName = ((EvdeFen.Sql.SqlColumn)(object)parameter).GetColumnName();
			this.pivotValues.Add(columnName);
		}
		string aggregateName = ((EvdeFen.Sql.SqlColumn)(object)formulaColumn.GetParameters().Get(0)).GetColumnName();
		this.countAggregation = StringHelpers.EqualsIgnoreCase(aggregateName, "_@@@PIVOT_COUNT_AGGREGATION@@@_");
	}

	/// <summary>
	/// A replacement whose WV() matches a pivot value, ignoring case, is not added; all others go
	/// to the base class.
	/// </summary>
	public override void AddColumnSlot(ColumnBinding slot, ColumnBinding replacement) {
		if (replacement != null) {
			ItemEnumerator<string> iterator = this.pivotValues.GetIterator();
			try {
				while (iterator.MoveNext()) {
					string value = iterator.get_Current();
					if (StringHelpers.EqualsIgnoreCase(replacement.WV(), value)) {
						return;
					}
				}
			} finally {
				if (iterator != null) {
					((IDisposable)iterator).Dispose();
				}
			}
		}
		base.AddColumnSlot(slot, replacement);
	}

	public override void Initialize(CommandContext context) {
		base.Initialize(context);
		// CreateResultSet uses this field, so Initialize has to run before it.
		this.resultSet = new PivotResultSet(this.w(), this.pivotValues, this.countAggregation);
	}

	protected override void OnPrepared(CommandContext context) {
	}

	protected override EvdeFen.Sql.ColumnInfo[] BuildColumnInfos() {
		RowContext[] contexts = this.q();
		bool valid = contexts != null && !(contexts.Length < 1);
		if (!valid) {
			throw new Exception("Pivot column should be specified.");
		}
		EvdeFen.Sql.ColumnInfo source = contexts[0].HY(contexts[0].WN(), 0);
		// One column per pivot value, in pivot value order; PivotResultSet builds its keys in the
		// same order.
		EvdeFen.Sql.ColumnInfo[] array = new EvdeFen.Sql.ColumnInfo[this.pivotValues.GetCount()];
		int n = 0;
		ItemEnumerator<string> iterator = this.pivotValues.GetIterator();
		try {
			while (iterator.MoveNext()) {
				string value = iterator.get_Current();
				// The pivot value is passed twice, and the remaining details are copied from the
				// source column.
				array[n++] = new EvdeFen.Sql.MetaInfo(this.WA(), source.GetCatalogName(), source.GetSchemaName(), this.WV(), this.WV(), value, value, source.GetDataType(), source.GetBinaryDataType(), source.GetColumnSize(), source.GetPrecision(), source.GetScale(), source.GetIsDbGenerated(), source.GetIsOwnedByDB(), source.GetIsHidden(), source.GetIsNullable(), source.GetIsReadonly(), source.GetIsKey(), source.GetIsAutoIncrement(), null, null, null);
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		return array;
	}

	protected override EvdeFen.Sql.IResultSet CreateResultSet(ReaderRequest rows) {
		// Only the request's last row is loaded, replacing the previous values in the shared
		// result set.
		this.resultSet.LoadRow(rows.gj(rows.Count - 1));
		return this.resultSet;
	}

	protected override ResultValue ReadCell(EvdeFen.Sql.IResultSet set, int index) {
		return (ResultValue)set.GetValue(index);
	}
}

}

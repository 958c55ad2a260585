/*
 * Exposes one pivoted row as a one-row result set. The constructor builds one key per column from
 * the pivot values, and LoadRow fills the values from a row's BindingMap. The cursor then moves
 * once, from before the row (-1) to the row (0).
 */
namespace DevOpsConnector {

internal sealed class PivotResultSet : EvdeFen.Sql.IResultSet {

	private EvdeFen.Sql.ColumnInfo[] columns;

	private ResultValue[] values;

	private CellKey[] keys;

	private bool countAggregation;

	/// <summary>
	/// Both the constructor and PivotRowBinder.BindValue build keys through this method, so LoadRow
	/// looks up keys of the same shape the binder stored.
	/// </summary>
	public static CellKey ToCellKey(ResultValue value) {
		bool flag = true;
		string name = "";
		int[] first = new int[] { 1 };
		int[] second = new int[] { 1 };
		CellKey key = CellKeyFactory.P(flag, name, null, first, second);
		key.Ws(value);
		return key;
	}

	private int position = -1;

	public PivotResultSet(EvdeFen.Sql.ColumnInfo[] columns, ItemList<string> pivotValues, bool countAggregation) {
		this.columns = columns;
		this.values = new ResultValue[this.columns.Length];
		this.keys = new CellKey[this.columns.Length];
		int i = 0;
		while (i < this.columns.Length) {
			// Key i comes from pivot value i, so pivotValues needs at least as many items as there
			// are columns.
			this.keys[i] = ToCellKey(new RowValue((object)pivotValues.ItemAt(i), 16, false));
			++i;
		}
		this.countAggregation = countAggregation;
	}

	public void LoadRow(ResultValue row) {
		BindingMap bindings = (BindingMap)row.Kf();
		for (int i = 0; i < this.columns.Length; ++i) {
			bool containsKey = bindings.ContainsKey(this.keys[i]);
			if (containsKey) {
				this.values[i] = bindings.Yg(this.keys[i]).gj(0);
			}
			else {
				// A pivot value with no binding gets a default that depends on countAggregation.
				this.values[i] = this.countAggregation ? CellDefaults.b : CellDefaults.P;
			}
		}
		// Resets the cursor so the next Next() lands on the newly loaded row.
		this.position = -1;
	}

	public bool Previous() {
		return false;
	}

	public bool Next() {
		bool result;
		// Only a move from -1 to 0 succeeds; every later call returns false until LoadRow or
		// Absolute(-1) resets the cursor.
		bool canMove = this.position + 1 <= 0;
		if (!canMove) {
			result = false;
		}
		else {
			++this.position;
			result = true;
		}
		return result;
	}

	public bool Absolute(int row) {
		bool result;
		// Only -1 is accepted, resetting the cursor to before the row; any other target returns
		// false.
		bool other = !(row == -1);
		if (!other) {
			this.position = -1;
			result = true;
		}
		else {
			result = false;
		}
		return result;
	}

	public void Close() {
	}

	public EvdeFen.Sql.ColumnInfo[] GetMetadata() {
		return this.columns;
	}

	public object GetValue(int index) {
		object result;
		bool inRange = index >= 0 && index < this.columns.Length;
		if (!inRange) {
			result = null;
		}
		else {
			result = this.values[index];
		}
		return result;
	}

	public object GetValue(int index, int type) {
		return this.GetValue(index);
	}

	public int GetColumnCount() {
		return this.columns.Length;
	}

	public int GetRowsAffected() {
		return 0;
	}

	public void AddNextPageWatcher(EvdeFen.Sql.INextPageWatcher watcher) {
	}
}

}

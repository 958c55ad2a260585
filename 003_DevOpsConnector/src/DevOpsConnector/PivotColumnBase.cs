/*
 * Base for pivot expressions. It keeps a lazily created list of column slots and, once
 * InitializeFrom runs, the command's context and a column info built by the subclass. Value reads
 * go to the subclass's ComputeValue and ComputeFallbackValue.
 */
using System;

namespace DevOpsConnector {

internal abstract class PivotColumnBase : ExpressionBase {

	private ItemList<ColumnBinding> slots;

	private EvdeFen.Sql.ColumnInfo columnInfo;

	private ExecutionContext context;

	internal PivotColumnBase(EvdeFen.Sql.SqlFormulaColumn formulaColumn, string name, RowContext parent) : base(name, parent) {
		this.Kl(formulaColumn);
	}

	protected ExecutionContext GetBindingContext() {
		return this.context;
	}

	protected override EvdeFen.Sql.ColumnInfo GetColumnInfo(int index, int mode) {
		// Until InitializeFrom has set columnInfo, this falls back to R(index).
		return (this.columnInfo != null) ? this.columnInfo : this.R(index);
	}

	/// <summary>
	/// A null slot appends the replacement. Otherwise only the first entry that is the same object
	/// as slot is replaced, and nothing changes when there is none.
	/// </summary>
	public override void ReplaceOrAddSlot(ColumnBinding slot, ColumnBinding replacement) {
		ItemList<ColumnBinding> list = this.GetColumnSlots();
		if (slot == null) {
			list.Add(replacement);
		}
		else {
			for (int i = 0; i < list.GetCount(); ++i) {
				ColumnBinding current = list.ItemAt(i);
				if (current != slot) {
					continue;
				}
				list.ReplaceAt(i, replacement);
				break;
			}
		}
	}

	public override ItemList<ColumnBinding> GetColumnSlots() {
		if (this.slots == null) {
			this.slots = new ItemList<ColumnBinding>();
		}
		return this.slots;
	}

	/// <summary>
	/// An empty slot list counts as valid.
	/// </summary>
	public override bool AllSlotsValid() {
		ItemEnumerator<ColumnBinding> iterator = this.GetColumnSlots().GetIterator();
		try {
			while (iterator.MoveNext()) {
				RowContext slot = iterator.get_Current();
				if (!slot.AllSlotsValid()) {
					return false;
				}
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		return true;
	}

	public override void InitializeFrom(CommandContext command) {
		this.context = command.oD();
		this.columnInfo = this.BuildColumnInfo(command);
	}

	protected override ResultValue ReadValueFromRow(ReaderRequest rows) {
		return this.ComputeValue(rows);
	}

	public override ResultValue ReadCellValue(ReaderRequest rows) {
		return this.ComputeFallbackValue(rows);
	}

	protected abstract EvdeFen.Sql.ColumnInfo BuildColumnInfo(CommandContext p0);

	protected abstract ResultValue ComputeValue(ReaderRequest p0);

	protected abstract ResultValue ComputeFallbackValue(ReaderRequest p0);
}

}

using System.Collections.Generic;
using System.Data;
using System.Management;
using System.Threading;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Base for expression bindings. Every virtual member here does nothing or returns its type's
	/// default (null, false or 0). A subclass overrides only what it uses, so callers going through
	/// the base must accept those defaults.
	/// </summary>
	internal class ExpressionBase : ColumnBinding {
		public virtual void Ho(ColumnBinding parent, ColumnBinding child) {
		}

		/// <summary>
		/// The base returns a null list, not an empty one.
		/// </summary>
		public virtual ItemList<ColumnBinding> Wp() {
			return default(ItemList<ColumnBinding>);
		}

		public virtual bool WH() {
			return default(bool);
		}

		public virtual String WU() {
			return default(String);
		}

		public virtual void KQ(CommandContext commandContext) {
		}

		protected virtual ResultValue WH(ReaderRequest request) {
			return default(ResultValue);
		}

		public virtual ResultValue Kf(ReaderRequest request) {
			return default(ResultValue);
		}

		protected virtual ColumnInfo HD(int column, int row) {
			return default(ColumnInfo);
		}

		protected virtual EvdeFen.Sql.ColumnInfo GetColumnInfo(int index, int mode) {
			return default(EvdeFen.Sql.ColumnInfo);
		}

		public virtual void ReplaceOrAddSlot(ColumnBinding slot, ColumnBinding replacement) {
		}

		public virtual ItemList<ColumnBinding> GetColumnSlots() {
			return default(ItemList<ColumnBinding>);
		}

		public virtual bool AllSlotsValid() {
			return default(bool);
		}

		public virtual void InitializeFrom(CommandContext command) {
		}

		protected virtual ResultValue ReadValueFromRow(ReaderRequest rows) {
			return default(ResultValue);
		}

		public virtual ResultValue ReadCellValue(ReaderRequest rows) {
			return default(ResultValue);
		}

		public virtual void SetRowNumber(int value) {
		}

		public virtual int GetRowNumber() {
			return default(int);
		}

		public virtual void Ke(int value) {
		}
		internal dynamic Kl(params object[] args) { throw new NotImplementedException("ExpressionBase.Kl"); }
		internal dynamic R(params object[] args) { throw new NotImplementedException("ExpressionBase.R"); }
		internal dynamic WD(params object[] args) { throw new NotImplementedException("ExpressionBase.WD"); }
		internal dynamic WV(params object[] args) { throw new NotImplementedException("ExpressionBase.WV"); }
		internal ExpressionBase(params object[] args) { }
		protected internal dynamic Wx(params object[] args) { throw new NotImplementedException("ExpressionBase.Wx"); }
	}
}

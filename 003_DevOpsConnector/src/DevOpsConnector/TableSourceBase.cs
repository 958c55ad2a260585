using System.Data;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Virtual members here have empty bodies or return the default of their type, so an
	/// unoverridden hook yields null and callers must allow for it.
	/// </summary>
	internal class TableSourceBase {
		public virtual void FilterColumns(ColumnBinding previous, ColumnBinding binding) {
		}

		protected virtual void ResetWriter(CommandContext context) {
		}

		/// <summary>
		/// GetColumnInfos, GetColumnMetadata and BuildColumnInfos all return ColumnInfo[] yet are
		/// separate hooks. Overriding one leaves the others returning null.
		/// </summary>
		protected virtual ColumnInfo[] GetColumnInfos() {
			return default(ColumnInfo[]);
		}

		/// <summary>
		/// CreateResultSet and ExecuteReader accept the same ReaderRequest but are overridden
		/// independently of each other.
		/// </summary>
		protected virtual EvdeFen.Sql.IResultSet CreateResultSet(ReaderRequest rows) {
			return default(EvdeFen.Sql.IResultSet);
		}

		/// <summary>
		/// GetRowValue, ReadValue and ReadCell share one signature, and each is a separate override
		/// point.
		/// </summary>
		protected virtual ResultValue GetRowValue(IResultSet resultSet, int index) {
			return default(ResultValue);
		}

		protected virtual void Configure(CommandContext command) {
		}

		protected virtual EvdeFen.Sql.ColumnInfo[] GetColumnMetadata() {
			return default(EvdeFen.Sql.ColumnInfo[]);
		}

		protected virtual EvdeFen.Sql.IResultSet ExecuteReader(ReaderRequest request) {
			return default(EvdeFen.Sql.IResultSet);
		}

		protected virtual ResultValue ReadValue(EvdeFen.Sql.IResultSet resultSet, int index) {
			return default(ResultValue);
		}

		protected virtual ResultValue ReadCell(EvdeFen.Sql.IResultSet set, int index) {
			return default(ResultValue);
		}

		public virtual void AddColumnSlot(ColumnBinding slot, ColumnBinding replacement) {
		}

		public virtual void Initialize(CommandContext context) {
		}

		protected virtual void OnPrepared(CommandContext context) {
		}

		protected virtual EvdeFen.Sql.ColumnInfo[] BuildColumnInfos() {
			return default(EvdeFen.Sql.ColumnInfo[]);
		}
		internal dynamic Kl(params object[] args) { throw new NotImplementedException("TableSourceBase.Kl"); }
		internal dynamic gj(params object[] args) { throw new NotImplementedException("TableSourceBase.gj"); }
		internal dynamic WA(params object[] args) { throw new NotImplementedException("TableSourceBase.WA"); }
		internal dynamic WV(params object[] args) { throw new NotImplementedException("TableSourceBase.WV"); }
		internal dynamic w(params object[] args) { throw new NotImplementedException("TableSourceBase.w"); }
		internal TableSourceBase(params object[] args) { }
		protected internal dynamic n(params object[] args) { throw new NotImplementedException("TableSourceBase.n"); }
		protected internal dynamic q(params object[] args) { throw new NotImplementedException("TableSourceBase.q"); }
	}
}

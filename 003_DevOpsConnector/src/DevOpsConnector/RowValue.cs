using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A value of a row: the value and its type (a DbType number; -99 for accumulators), and
	/// whether date-times are kept in the script form. AddValue replaces the value; subclasses
	/// that accumulate override it.
	/// </summary>
	internal class RowValue : ResultValue {
		private object value;
		private readonly int dataType;
		private readonly object settings;

		public RowValue(object value) : this(value, -1, false) {
		}

		public RowValue(object value, int dataType, bool useRsbTime) {
			this.value = value;
			this.dataType = dataType;
			this.settings = useRsbTime;
		}

		public RowValue(object value, int dataType, object settings) {
			this.value = value;
			this.dataType = dataType;
			this.settings = settings;
		}

		public virtual bool IsEmpty() {
			return value == null;
		}

		public virtual void AddValue(object value) {
			this.value = value;
		}

		public object GetValue() { return value; }
		public object Kf() { return value; }
		public int GetDataType() { return dataType; }
		public int Wt() { return dataType; }
		public int GetScale() { return 0; }
		public bool IsNull() { return value == null; }
		public bool Km() { return IsEmpty(); }
		internal dynamic KA(params object[] args) { throw new NotImplementedException("RowValue.KA"); }
	}
}

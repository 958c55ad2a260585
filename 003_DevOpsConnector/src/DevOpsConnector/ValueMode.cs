using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// How the connection reads an empty value (EmptyValueMode, EmptyAsEmpty by default: it stays empty) and a
	/// null one (NullValueMode, NullAsNull by default: it stays null); ForEmptyValues and ForNullValues read a mode from its
	/// setting, the default when the setting is empty.
	/// </summary>
	internal class ValueMode {
		public static readonly ValueMode EmptyAsEmpty = new ValueMode("EmptyAsEmpty");
		public static readonly ValueMode NullAsNull = new ValueMode("NullAsNull");

		private readonly string name;

		private ValueMode(string name) {
			this.name = name;
		}

		public static ValueMode ForEmptyValues(string setting) {
			return StringUtil.QL(setting) ? EmptyAsEmpty : new ValueMode(setting);
		}

		public static ValueMode ForNullValues(string setting) {
			return StringUtil.QL(setting) ? NullAsNull : new ValueMode(setting);
		}

		public override string ToString() {
			return name;
		}
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// How the connection reads an empty value (EmptyValueMode, T by default: it stays empty) and a
	/// null one (NullValueMode, bdo by default: it stays null); P and b read a mode from its
	/// setting, the default when the setting is empty.
	/// </summary>
	internal class ValueMode {
		public static readonly ValueMode T = new ValueMode("EmptyAsEmpty");
		public static readonly ValueMode bdo = new ValueMode("NullAsNull");

		private readonly string name;

		private ValueMode(string name) {
			this.name = name;
		}

		public static ValueMode P(string setting) {
			return StringUtil.QL(setting) ? T : new ValueMode(setting);
		}

		public static ValueMode b(string setting) {
			return StringUtil.QL(setting) ? bdo : new ValueMode(setting);
		}

		public override string ToString() {
			return name;
		}
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// How the connection reads an empty value (EmptyValueMode, T by default: it stays empty) and a
	/// null one (NullValueMode, bdo by default: it stays null); P and b read a mode from its
	/// setting, the default when the setting is empty.
	/// </summary>
	internal class Lh {
		public static readonly Lh T = new Lh("EmptyAsEmpty");
		public static readonly Lh bdo = new Lh("NullAsNull");

		private readonly string name;

		private Lh(string name) {
			this.name = name;
		}

		public static Lh P(string setting) {
			return StringUtil.QL(setting) ? T : new Lh(setting);
		}

		public static Lh b(string setting) {
			return StringUtil.QL(setting) ? bdo : new Lh(setting);
		}

		public override string ToString() {
			return name;
		}
	}
}

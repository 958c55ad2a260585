using System;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// A column reference of an expression: its name (rk; "*" for all columns) and alias (LL).
	/// </summary>
	internal class ExpressionColumnReference {
		private readonly string name;
		private readonly string alias;

		internal ExpressionColumnReference(string name, string alias) {
			this.name = name;
			this.alias = alias;
		}

		public string rk() {
			return name;
		}

		public string LL() {
			return alias;
		}
	}
}

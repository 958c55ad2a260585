using System;

namespace dcp210L {
	/// <summary>
	/// A column data type of the database file: its name, its fixed or maximum size in bytes, the
	/// bytes per character of text types, and whether precision and scale apply.
	/// </summary>
	internal sealed class Sjt {
		public static readonly Sjt cil = new Sjt("BINARY", false, 255, 255, 1, 0);
		public static readonly Sjt N = new Sjt("BYTE", false, 1, 1, 1, 0);
		public static readonly Sjt D = new Sjt("BOOLEAN", false, 1, 1, 1, 0);
		public static readonly Sjt B = new Sjt("SHORT_DATE_TIME", false, 8, 8, 1, 0);
		public static readonly Sjt g = new Sjt("DOUBLE", false, 8, 8, 1, 0);
		public static readonly Sjt C = new Sjt("FLOAT", false, 4, 4, 1, 0);
		public static readonly Sjt e = new Sjt("INT", false, 2, 2, 1, 0);
		public static readonly Sjt x = new Sjt("LONG", false, 4, 4, 1, 0);
		public static readonly Sjt W = new Sjt("NUMERIC", false, 17, 17, 1, 28);
		public static readonly Sjt P = new Sjt("MONEY", false, 8, 8, 1, 19);
		public static readonly Sjt v = new Sjt("TEXT", true, 100, 510, 2, 0);
		public static readonly Sjt cim = new Sjt("MEMO", true, 0, 0x1FFFFFFE, 2, 0);
		public static readonly Sjt a = new Sjt("OLE", true, 0, 0x3FFFFFFF, 1, 0);
		public static readonly Sjt I = new Sjt("COMPLEX_TYPE", false, 4, 4, 1, 0);
		public static readonly Sjt L = new Sjt("GUID", false, 16, 16, 1, 0);

		private static readonly Sjt[] all = { cil, N, D, B, g, C, e, x, W, P, v, cim, a, I, L };

		private readonly string name;
		private readonly bool variableLength;
		private readonly int size;
		private readonly int maxSize;
		private readonly int unitSize;
		private readonly int maxPrecision;

		private Sjt(string name, bool variableLength, int size, int maxSize, int unitSize, int maxPrecision) {
			this.name = name;
			this.variableLength = variableLength;
			this.size = size;
			this.maxSize = maxSize;
			this.unitSize = unitSize;
			this.maxPrecision = maxPrecision;
		}

		/// <summary>The type of a stored type name.</summary>
		internal static Sjt Named(string name) {
			foreach (Sjt type in all) {
				if (type.name == name) {
					return type;
				}
			}
			throw new DatabaseFormatException("Unknown column type: " + name);
		}

		/// <summary>Whether the length varies (text, memo, OLE).</summary>
		public bool h() {
			return variableLength;
		}

		/// <summary>The default size in bytes.</summary>
		public int y() {
			return size;
		}

		/// <summary>The largest size in bytes.</summary>
		public int ND() {
			return maxSize;
		}

		/// <summary>The largest precision.</summary>
		public int NB() {
			return maxPrecision;
		}

		/// <summary>Bytes per character (2 for text).</summary>
		public int Ns() {
			return unitSize;
		}

		/// <summary>Whether precision and scale apply.</summary>
		public bool F() {
			return maxPrecision > 0;
		}

		public override string ToString() {
			return name;
		}
	}
}

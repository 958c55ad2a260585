using System;

namespace dcp210L {
	/// <summary>
	/// A column data type of the database file: its name, its fixed or maximum size in bytes, the
	/// bytes per character of text types, and whether precision and scale apply.
	/// </summary>
	internal sealed class AccessDataType {
		public static readonly AccessDataType Binary = new AccessDataType("BINARY", false, 255, 255, 1, 0);
		public static readonly AccessDataType Byte = new AccessDataType("BYTE", false, 1, 1, 1, 0);
		public static readonly AccessDataType Boolean = new AccessDataType("BOOLEAN", false, 1, 1, 1, 0);
		public static readonly AccessDataType ShortDateTime = new AccessDataType("SHORT_DATE_TIME", false, 8, 8, 1, 0);
		public static readonly AccessDataType Double = new AccessDataType("DOUBLE", false, 8, 8, 1, 0);
		public static readonly AccessDataType Float = new AccessDataType("FLOAT", false, 4, 4, 1, 0);
		public static readonly AccessDataType Int = new AccessDataType("INT", false, 2, 2, 1, 0);
		public static readonly AccessDataType Long = new AccessDataType("LONG", false, 4, 4, 1, 0);
		public static readonly AccessDataType Numeric = new AccessDataType("NUMERIC", false, 17, 17, 1, 28);
		public static readonly AccessDataType Money = new AccessDataType("MONEY", false, 8, 8, 1, 19);
		public static readonly AccessDataType Text = new AccessDataType("TEXT", true, 100, 510, 2, 0);
		public static readonly AccessDataType Memo = new AccessDataType("MEMO", true, 0, 0x1FFFFFFE, 2, 0);
		public static readonly AccessDataType Ole = new AccessDataType("OLE", true, 0, 0x3FFFFFFF, 1, 0);
		public static readonly AccessDataType ComplexType = new AccessDataType("COMPLEX_TYPE", false, 4, 4, 1, 0);
		public static readonly AccessDataType Guid = new AccessDataType("GUID", false, 16, 16, 1, 0);

		private static readonly AccessDataType[] all = { Binary, Byte, Boolean, ShortDateTime, Double, Float, Int, Long, Numeric, Money, Text, Memo, Ole, ComplexType, Guid };

		private readonly string name;
		private readonly bool variableLength;
		private readonly int size;
		private readonly int maxSize;
		private readonly int unitSize;
		private readonly int maxPrecision;

		private AccessDataType(string name, bool variableLength, int size, int maxSize, int unitSize, int maxPrecision) {
			this.name = name;
			this.variableLength = variableLength;
			this.size = size;
			this.maxSize = maxSize;
			this.unitSize = unitSize;
			this.maxPrecision = maxPrecision;
		}

		/// <summary>The type of a stored type name.</summary>
		internal static AccessDataType Named(string name) {
			foreach (AccessDataType type in all) {
				if (type.name == name) {
					return type;
				}
			}
			throw new DatabaseFormatException("Unknown column type: " + name);
		}

		/// <summary>Whether the length varies (text, memo, OLE).</summary>
		public bool IsVariableLength() {
			return variableLength;
		}

		/// <summary>The default size in bytes.</summary>
		public int GetDefaultSize() {
			return size;
		}

		/// <summary>The largest size in bytes.</summary>
		public int GetMaxSize() {
			return maxSize;
		}

		/// <summary>The largest precision.</summary>
		public int GetMaxPrecision() {
			return maxPrecision;
		}

		/// <summary>Bytes per character (2 for text).</summary>
		public int GetUnitSize() {
			return unitSize;
		}

		/// <summary>Whether precision and scale apply.</summary>
		public bool HasPrecision() {
			return maxPrecision > 0;
		}

		public override string ToString() {
			return name;
		}
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The column-type resolver of the connection (DevOpsConnection.GetMetadataBuilder). Its
	/// defaults are those of the .NET types behind the DbType codes (precision 3 for Byte, 5 for
	/// Int16, 10 for Int32, 19 for Int64, 7 for Single, 15 for Double, 28 for Decimal, the
	/// connection's MaxPrecision default; milliseconds, scale 3, for DateTime and Time). The
	/// connection-less instance made here holds the shared defaults (SharedInstance).
	/// </summary>
	internal sealed class ID : ColumnTypeResolver {
		static ID() {
			SharedInstance = new ID(null);
		}

		internal ID(DevOpsConnection connection) : base(connection) { }

		public override int ResolveTypeSpec(int p0, int p1, bool p2) { throw new NotImplementedException("ID.ResolveTypeSpec"); }

		protected internal override int DefaultPrecision(int dataType) {
			switch (dataType) {
				case 2: return 3;
				case 3: return 1;
				case 7: return 28;
				case 8: return 15;
				case 10: return 5;
				case 11: return 10;
				case 12: return 19;
				case 15: return 7;
				default: return 0;
			}
		}

		protected internal override int DefaultScale(int dataType) {
			switch (dataType) {
				case 6:
				case 17: return 3;
				default: return 0;
			}
		}
	}
}

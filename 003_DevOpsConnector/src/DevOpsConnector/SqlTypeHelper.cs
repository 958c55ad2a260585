using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class SqlTypeHelper {
		internal static dynamic M(params object[] args) { throw new NotImplementedException("SqlTypeHelper.M"); }
		internal static dynamic b(params object[] args) { throw new NotImplementedException("SqlTypeHelper.b"); }
		/// <summary>
		/// The precision of a column of the type code and size: the digits of the whole-number
		/// types (tinyint 3, smallint 5, integer 10, bigint 19), else its size.
		/// </summary>
		internal static int h(int dataType, int size) {
			switch (dataType) {
				case 2: return 3;
				case 10: return 5;
				case 11: return 10;
				case 12: return 19;
				default: return size;
			}
		}
		internal static dynamic L(int a0) { throw new NotImplementedException("SqlTypeHelper.L"); }
	}
}

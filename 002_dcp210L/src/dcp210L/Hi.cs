using System;

namespace dcp210L {
	/// <summary>
	/// Column defaults by data type (System.Data.DbType numbers): size, precision and scale, and
	/// the table name of a result's schema table when the statement names none.
	/// </summary>
	internal static class Hi {
		public const string f = "Table";

		/// <summary>The display size of a type.</summary>
		public static int M(int dataType) {
			switch (dataType) {
				case 3: return 1;
				case 2: return 3;
				case 10: return 5;
				case 11: return 10;
				case 12: return 19;
				case 15: return 7;
				case 8: return 15;
				case 4: return 19;
				case 7: return 28;
				case 5: return 10;
				case 17: return 8;
				case 6: return 23;
				case 9: return 36;
			}
			return 2000;
		}

		/// <summary>The scale of a type.</summary>
		public static int c(int dataType) {
			return dataType == 4 ? 4 : dataType == 7 ? 10 : 0;
		}

		/// <summary>The precision of a type with the given size.</summary>
		public static int Br(int dataType, int size) {
			switch (dataType) {
				case 2: case 3: case 4: case 7: case 8: case 10: case 11: case 12: case 15:
					return M(dataType);
			}
			return size;
		}
	}
}

using System;
using EvdeFen.Sql;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// An expression node: bound to the rows' columns (Tu), its column metadata (qr), its value on
	/// a row (TI, TT), its name (Lr), and whether it matches another node (TL).
	/// </summary>
	internal interface Rjt : Rjb {
		void Tu(RjZ columns);

		ColumnInfo qr(int leftLevel, int rightLevel);

		IExpressionValue TI(Rji values);

		bool LH();

		string Lr();

		IExpressionValue TT(Rji values);

		bool TL(Rjb other);
	}
}

using System;
using EvdeFen.Sql;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// An expression node: bound to the rows' columns (Tu), its column metadata (qr), its value on
	/// a row (TI, TT), its name (Lr), and whether it matches another node (TL).
	/// </summary>
	internal interface IExpressionNode : IExpressionNodeInfo {
		void Tu(BoundColumns columns);

		ColumnInfo qr(int leftLevel, int rightLevel);

		IExpressionValue TI(IValueRow values);

		bool LH();

		string Lr();

		IExpressionValue TT(IValueRow values);

		bool TL(IExpressionNodeInfo other);
	}
}

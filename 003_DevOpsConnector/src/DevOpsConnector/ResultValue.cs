using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A value the client-side engine computes: the value (GetValue, Kf), its type as a DbType
	/// number (GetDataType, Wt) and scale, and whether it is null (IsNull) or holds nothing (Km).
	/// </summary>
	internal interface ResultValue {
		object GetValue();
		object Kf();
		int GetDataType();
		int Wt();
		int GetScale();
		bool IsNull();
		bool Km();
	}
}

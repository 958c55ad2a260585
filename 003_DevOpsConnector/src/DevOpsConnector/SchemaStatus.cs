using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Has no named values. Its default is 0, and any int can still be cast to it.
	/// </summary>
	internal enum SchemaStatus {
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class DataExportProperties : DevOpsConnection {
		/// <summary>
		/// The label is passed unchanged to the DevOpsConnection constructor.
		/// </summary>
		internal DataExportProperties(string label) : base(label) { }
	}
}

using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A service's $metadata document: its schemas (dfy) and the OData version it declares (j).
	/// </summary>
	internal class MetadataSchema {
		internal List<SchemaGroup> dfy { get; set; } = new List<SchemaGroup>();
		internal int j { get; set; } = 4;
	}
}

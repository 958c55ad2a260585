using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface ISyncFilter {
		void TransformColumns(TransformEventArgs args);
		void TransformRows(TransformEventArgs args);
	}
}

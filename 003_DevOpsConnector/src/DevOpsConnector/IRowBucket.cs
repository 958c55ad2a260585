using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IRowBucket {
		void AddRow(ReaderRequest row);
		void Clear();
		int Count { get; }
		int GetCount();
		ResultValue ItemAt(int index);
		ReaderRequest ReadNext();
		void ResetPosition();
	}
}

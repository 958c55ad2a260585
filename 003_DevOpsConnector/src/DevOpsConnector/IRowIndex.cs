using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IRowIndex {
		void ClearAll();
		int Count();
		void Insert(ReaderRequest row);
		ReaderRequest ReadCurrent();
		void Seek(ReaderRequest row);
	}
}

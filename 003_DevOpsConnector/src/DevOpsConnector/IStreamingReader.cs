using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal interface IStreamingReader {
		bool IsNullAt(int column, int dataType);
		bool ReadBytes(int column, out byte[] val, out int index, out int length, out System.Text.Encoding encoding);
	}
}

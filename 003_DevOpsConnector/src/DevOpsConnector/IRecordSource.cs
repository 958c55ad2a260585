using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What an operation reports its paging to (the request's "pageprovider"): WriteRow (Vl) takes
	/// the marker of the next page, such as the next-page URL.
	/// </summary>
	internal interface IRecordSource {
		void WriteRow(string row);
	}
}

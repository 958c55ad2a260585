using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Hands out the rows of a query a page at a time: HasNext says whether a page is left,
	/// FetchPage reads it, FetchAllRows reads the rest, GetNextKey is the key of the next page.
	/// </summary>
	internal interface IPageReader {
		void Reset();
		bool HasNext();
		string GetNextKey();
		ItemList<DataRow2> FetchPage();
		ItemList<DataRow2> FetchAllRows();
		ColumnGroup GetMetadata();
		Exception GetLastError();
	}
}

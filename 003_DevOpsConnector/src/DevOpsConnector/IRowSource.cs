using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A page reader that runs a query itself: the query (Command), the settings it hands the
	/// operation (Properties), and WriteRow, which queues the page the marker names.
	/// </summary>
	internal interface IRowSource : IPageReader, IRecordSource {
		SQLQuery Command { get; }
		ObjectDictionary Properties { get; }
	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Reads the rows deleted since the last read (GETDELETED): the table script run with GET.
	/// </summary>
	internal class DeletedRowsReader : SequentialReader {
		public DeletedRowsReader(DataAccessBase access, DevOpsConnection connection, IRequestContext context, IDataStatement statement, SQLQuery query, QueryParameterCollection parameters, object state, ObjectDictionary options)
			: base(access, connection, context, statement, query, parameters, state, options) {
		}
	}
}

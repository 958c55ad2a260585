/*
 * Holds one queued batch operation: its position in the batch and the table it targets.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
	internal sealed class BatchEntry
	{
		public readonly SqlTable Table;

		public readonly int OperationIndex;

		internal BatchEntry(int operationIndex, SqlTable table)
		{
			OperationIndex = operationIndex;
			Table = table;
		}
	}
}

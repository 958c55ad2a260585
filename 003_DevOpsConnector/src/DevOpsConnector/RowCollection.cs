/*
 * Collects dispatched result rows in a list, casting each to MutableRow (which throws for any
 * other row type) and calling UY(true) on it; TakeRows gives the caller the collected list and
 * starts an empty one.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
	class RowCollection 
		: IResultSink
	{
		private ItemList<DataRow2> rows = new ItemList<DataRow2>();

		private int rowCount = 0;

		public RowCollection()
		{
		}

		public void Dispatch(DataRow2 row)
		{
			((MutableRow)row).UY(true);

			this.rows.Add(row);
			rowCount++;
		}

		internal ItemList<DataRow2> GetRows()
		{
			return this.rows;
		}

		internal ItemList<DataRow2> TakeRows()
		{
			ItemList<DataRow2> retVal = this.rows;
			this.rows = new ItemList<DataRow2>();

			return retVal;
		}
	}
}

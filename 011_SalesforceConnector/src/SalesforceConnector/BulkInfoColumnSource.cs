/*
 * Supplies a fixed result-column layout for bulk operations. SetConnection must come before
 * GetColumnInfos. GetColumnInfos casts the stored connection to ConnectionSettings and calls aX
 * with "usebulkapi" and false. A true answer selects the five-column list headed by AffectedRows;
 * otherwise it selects the two-column Status and Id list.
 */
using System.Runtime.CompilerServices;
using System.Transactions;
using System.Xml.Serialization;
using SalesforceConnector;

namespace SalesforceConnector
{
	internal sealed class BulkInfoColumnSource : ColumnInfoSourceBase, EvdeFen.Sql.ISupportConnection
	{
		public EvdeFen.Sql.ColumnInfo[] GetColumnInfos()
		{
			bool flag = ((ConnectionSettings)this.connection).aX("usebulkapi", false);
			EvdeFen.Sql.ColumnInfo[] result;
			if (flag)
			{
				// The static arrays are returned by reference, so every caller gets the same
				// ColumnInfo instances.
				result = BulkInfoColumnSource.BulkColumns;
			}
			else
			{
				result = BulkInfoColumnSource.StatusColumns;
			}
			return result;
		}

		public void SetConnection(EvdeFen.Sql.IDataConnection a)
		{
			this.connection = a;
		}

		public EvdeFen.Sql.IDataConnection GetConnection()
		{
			EvdeFen.Sql.IDataConnection r = this.connection;
			return r;
		}

		private static EvdeFen.Sql.ColumnInfo[] BulkColumns = new EvdeFen.Sql.ColumnInfo[]
		{
			new EvdeFen.Sql.ColumnInfo("AffectedRows", 16, 255),
			new EvdeFen.Sql.ColumnInfo("BatchId", 16, 30),
			new EvdeFen.Sql.ColumnInfo("JobId", 16, 30),
			new EvdeFen.Sql.ColumnInfo("TableName", 16, 255),
			new EvdeFen.Sql.ColumnInfo("Id", 16, 255)
		};

		private static EvdeFen.Sql.ColumnInfo[] StatusColumns = new EvdeFen.Sql.ColumnInfo[]
		{
			new EvdeFen.Sql.ColumnInfo("Status", 16, 30),
			new EvdeFen.Sql.ColumnInfo("Id", 16, 30)
		};

		private EvdeFen.Sql.IDataConnection connection;
	}
}

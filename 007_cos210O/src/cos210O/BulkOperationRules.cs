/*
 * Decides which bulk operations a table allows from its name alone, compared in lower case, and
 * ignores the catalog and schema. A null table name throws at ToLower.
 */
using System;
using EvdeFen.Sql;

namespace cos210O
{
	internal class BulkOperationRules : lx
	{
		public string[] gM(string catalogName, string schemaName, string tableName)
		{
			tableName = tableName.ToLower();
			string[] operations;
			if ("Projects".ToLower().Equals(tableName))
			{
				operations = new string[] { "BULK_INSERT", "BULK_DELETE" };
			}
			else if ("Stages".ToLower().Equals(tableName) || "TimeSheets".ToLower().Equals(tableName))
			{
				operations = new string[] { "BULK_UPDATE", "BULK_DELETE" };
			}
			else
			{
				// Any table other than Projects, Stages or TimeSheets gets all three operations.
				operations = new string[] { "BULK_DELETE", "BULK_INSERT", "BULK_UPDATE" };
			}
			return operations;
		}
	}
}

/*
 * Supplies fixed foreign-key relations for three tables. Relations are added only when Bc.DY
 * accepts the connection's schema name against "odatav2"; every other schema or table gets an
 * empty list.
 */
using EvdeFen.Sql;

namespace cos210O
{
	internal class ForeignKeyDataAccess : ForeignKeyDataAccessBase
	{
		public ForeignKeyDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess dataAccess) : base(connection, dataAccess)
		{
		}

		public override gBj<ForeignKeyDataAccessBase.FM> tA(string tableName)
		{
			gBj<ForeignKeyDataAccessBase.FM> relations = new gBj<ForeignKeyDataAccessBase.FM>();
			if (Bc.DY(P.GetSchemaName(), "odatav2"))
			{
				if (Bc.DY(tableName, "TimeSheets") || Bc.DY(tableName, "TimeSheetLines"))
				{
					// Both timesheet tables point PeriodId at TimeSheetPeriods.Id, the same key
					// ListTablesOperation gives TimeSheetLines as its parent key.
					relations.Add(new ForeignKeyDataAccessBase.FM("PeriodId", "TimeSheetPeriods", "Id", null, null));
				}
				else if (Bc.DY(tableName, "StageDetailPages"))
				{
					// Links StageId to Stages.Id, matching the StageId parent key that
					// ListViewsOperation declares for StageDetailPages.
					relations.Add(new ForeignKeyDataAccessBase.FM("StageId", "Stages", "Id", null, null));
				}
			}
			return relations;
		}
	}
}

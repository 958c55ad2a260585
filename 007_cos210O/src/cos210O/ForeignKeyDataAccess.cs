using EvdeFen.Sql;

namespace cos210O
{
	internal class ForeignKeyDataAccess : jen
	{
		public ForeignKeyDataAccess(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess dataAccess) : base(connection, dataAccess)
		{
		}

		public override gBj<jen.FM> tA(string tableName)
		{
			gBj<jen.FM> relations = new gBj<jen.FM>();
			// Foreign keys are only reported in the odatav2 schema. Timesheet tables point to
			// periods, and stage detail pages point to stages.
			if (Bc.DY(P.GetSchemaName(), "odatav2"))
			{
				if (Bc.DY(tableName, "TimeSheets") || Bc.DY(tableName, "TimeSheetLines"))
				{
					relations.Add(new jen.FM("PeriodId", "TimeSheetPeriods", "Id", null, null));
				}
				else if (Bc.DY(tableName, "StageDetailPages"))
				{
					relations.Add(new jen.FM("StageId", "Stages", "Id", null, null));
				}
			}
			return relations;
		}
	}
}

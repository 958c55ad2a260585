using EvdeFen.Sql;

namespace SalesforceConnector
{
	internal class DeletedRecordsQuery : SalesforceStatementProcessor, ICommand, IExecutionContext
	{
		public virtual void Execute(CommandContext proc)
		{
			Initialize(proc);
			// determine the objectname
			string tableName;
			tableName = ParsedStatement.GetStatement().GetTableName();
			RequestParams.SetValue("objectname", ResolveTableName(StripCustomSuffix, Connection, ParsedStatement.GetStatement().GetTableName()));

			DateValue startTime = null;
			string given_startTime;
			given_startTime = BulkStatement.Q();

			DateValue endTime;
			string given_endTime;
			given_endTime = BulkStatement.j();

			string httptestfile;
			httptestfile = Connection.GetConnectionProperty("httptestfile");

			// Use the supplied or default start and end time parameters.
			if (!StringUtil.IsNullOrEmpty(given_startTime))
			{
				startTime = DateValue.Q(given_startTime);
			}
			else if (StringUtil.IsNullOrEmpty(given_endTime) && !StringUtil.IsNullOrEmpty(httptestfile))
			{
				// This is only done when we are doing this as unit tests
				// Unit tests are testing for startTime with only 1 parameter.
				given_startTime = "2022-01-22T14:57:34 -04:00";
				startTime = DateValue.Q(given_startTime);
			}

			if (!StringUtil.IsNullOrEmpty(given_endTime))
			{
				endTime = DateValue.Q(given_endTime);
			}
			else if (!StringUtil.IsNullOrEmpty(httptestfile))
			{
				// When running unit tests, endTime = startTime+7 instead of NOW
				endTime = DateValue.Q(given_startTime);
				endTime.E(7);
			}
			else
			{
				endTime = DateValue.o();
			}


			string SystemModstampFilteringDate;
			SystemModstampFilteringDate = Connection.GetConnectionProperty("GetDeletedTimestamp");


			DateValue SystemModstampFilteringDateTime;
			if (StringUtil.IsNullOrEmpty(SystemModstampFilteringDate))
			{
				SystemModstampFilteringDateTime = DateValue.o();
			}
			else
			{
				SystemModstampFilteringDateTime = DateValue.Q(SystemModstampFilteringDate);
			}

			// Go back 28 days.
			SystemModstampFilteringDateTime.E(-28);

			if (endTime.HC(SystemModstampFilteringDateTime) >= 0)
			{
				if (StringUtil.IsNullOrEmpty(Connection.GetConnectionProperty("httptestfile")))
				{
					// The unit tests will explode if we randomly change the test file starting
					// date time. So, this only applies to non-unit test files.
					if (startTime == null || startTime.HC(SystemModstampFilteringDateTime) < 0)
					{
						((IAuditContext)Connection).aY(StringUtil.dV("The started SystemModstamp is changed to {0}, since, the GetDeleted operation can only get deleted data from the last {1} days.", new string[]{(startTime == null ? "<NULL>" : startTime.ae("")), "28"}), 3);
						startTime = SystemModstampFilteringDateTime;
					}
				}

				long q;
				q = endTime.iv() - startTime.iv();
				if (q < 60)
				{
					endTime.HH((60 - q));
				}

				if (StringUtil.EqualsIgnoreCase(tableName, "ContentDocument") || StringUtil.EqualsIgnoreCase(tableName, "ContentVersion"))
				{
					SqlParser SqlParser;
					SqlParser = SqlParser.Parse("SELECT Id FROM " + tableName + " WHERE IsDeleted=true");
					SqlParser.GetStatement().AddCondition(ParsedStatement.GetStatement().GetCriteria());
					proc.SetParameter("query", SqlParser);
					proc.ExecuteCommand(new SoqlQueryExecutor(), RequestParams);
				}
				else
				{
					RequestParams.SetValue("startdate", startTime.ae(""));
					RequestParams.SetValue("enddate", endTime.ae(""));
					// make sure the current columns are cleared.
					ResultRows.Clear();
					((IRequestExecutor)proc).Execute(new GetDeletedCommand(), RequestParams, this);
				}
			}
		}


		public virtual string GetName3()
		{
			string smq = null;
			return smq;
		}

		void IExecutionContext.OnRecord(DataRow2 row) { HandleResponse(row); }
		public virtual void HandleResponse(DataRow2 row)
		{
			string deletedRowId = row.GetValue("id");
			ExecutionContext.AddColumn("id", deletedRowId);
			ExecutionContext.EndRow();
		}
	}
}

/*
 * Runs an INSERT with the post operation. Run takes the SELECT inside an INSERT ... SELECT, opens
 * a RecordReader on its table through a second data source held in Connection2, and passes it to
 * ApplyTable. Without such a statement it calls OnNoStatement. Dispatch sends each row to
 * InsertRow while Connection2 is set, and otherwise to Acknowledge.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//
	internal abstract class InsertHandlerBase : AzureDevOpsCommand, IResultSink, IOperation, IColumnSource
	{
		protected internal ValueList<DataRow2> Rows2 = new ValueList<DataRow2>();
		protected internal ColumnInfo[] Columns = null;
		protected internal bool ReturnsRows = false;
		protected internal DataSource Connection2 = null;
		protected internal string TableName2 = null;

		public virtual void Process(IRequestContext conn)
		{
			Initialize(conn);
			Run();
		}

		public virtual void Initialize(IRequestContext info)
		{
			Execute(info);
			this.ResultPath = "/";
			this.Operation = "post";
		}

		public virtual void Run()
		{
			// A statement that is not an INSERT gives null here, which routes to OnNoStatement and
			// leaves Connection2 null.
			SqlStatement insStt = ParseStatement(Parser);
			if (insStt != null)
			{
				TableName2 = insStt.GetTableName();

				Connection2 = Connection.pA();
				RecordReader insTable;
				try
				{
					// An empty table name gives a null reader. A failure while opening the table
					// is rethrown as ConnectorException with a message from ErrorFormatter.y.
					insTable = StringUtil.QL(TableName2) ? null : Connection2.q(new SqlTable(TableName2));
				}
				catch (Exception e)
				{
					throw new ConnectorException(ErrorFormatter.y(e));
				}
				ApplyTable(insTable);
			}
			else
			{
				OnNoStatement();
			}

			if (TypeRegistry != null)
			{
				OpSettings.Gh(Url);
				OpSettings.w(ResultPath);
				OpSettings.P(this.Operation);
			
				ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
			}

			// Connection2 is set only when a SELECT was found. Otherwise the Rows count, or 1 when
			// there are no rows and ReturnsRows is set, goes to ResultSetWriter.
			if (Connection2 != null)
			{
				ColumnLister.J(Columns, Connection2, Rows2);
			}
			else
			{
				if (Rows.GetCount() > 0)
				{
					ResultSetWriter.O(Request, Rows.GetCount());
					ResultSetWriter.d(Request, Rows);
				}
				else if (ReturnsRows)
				{
					ResultSetWriter.O(Request, 1);
				}
			}

		}

		public virtual SqlStatement ParseStatement(SqlParser parser)
		{
			SqlStatement tmpStt = parser.GetStatement();

			if (tmpStt is SqlInsertStatement)
			{
				return parser.GetInsert().GetSelect();
			}

			return null;
		}

		/// <summary>
		/// The base ApplyTable and InsertRow both throw DataAccessException, so a subclass that
		/// handles INSERT ... SELECT must override both.
		/// </summary>
		public virtual void ApplyTable(RecordReader inData)
		{
			throw new DataAccessException("Generic Insert", "You must override this method.");
		}

		public virtual void InsertRow(DataRow2 record)
		{
			throw new DataAccessException("Generic Insert", "You must override this method.");
		}

		public virtual void Dispatch(DataRow2 record)
		{
			if (Connection2 != null)
			{
				InsertRow(record);
			}
			else
			{
				Acknowledge(record);
			}
		}

		public virtual void Acknowledge(DataRow2 record)
		{
			Request.Dj();
		}

		public string GetNullText()
		{
			return null;
		}

		public abstract void OnNoStatement();

	}
}

using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The update operator, as DeleteCommandBase is the delete one: an UPDATE whose rows come from
	/// a SELECT reads them from the query cache table (RunOperation, each sent by SendUpdate, the
	/// results kept in LastResultInfo); otherwise BuildUpdateUrl makes the one request and the
	/// rows the service returns (AddRow) are reported with their count.
	/// </summary>
	internal class UpdateCommandBase : AzureDevOpsCommand, IResultSink, IOperation {
		// the result rows of the rows sent
		protected internal ValueList<DataRow2> s = new ValueList<DataRow2>();
		protected internal DataSource Repository;

		public virtual void Process(IRequestContext context) {
			Execute(context);
			Operation = "patch";
			ResultPath = "/json";
			SqlQueryStatement select = Parser.GetUpdate() == null ? null : Parser.GetUpdate().GetSelect();
			if (select != null) {
				Repository = Connection.GetQueryCache();
				RecordReader reader;
				try {
					reader = StringUtil.QL(select.GetTableName()) ? null : Repository.OpenReader(new SqlTable(select.GetTableName()));
				} catch (Exception ex) {
					throw new ConnectorException(ErrorFormatter.y(ex));
				}
				RunOperation(reader);
			} else {
				BuildUpdateUrl();
			}
			if (TypeRegistry != null) {
				OpSettings.Gh(Url);
				OpSettings.w(ResultPath);
				OpSettings.P(Operation);
				ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
			}
			if (Repository != null) {
				ColumnLister.J(null, Repository, s);
			} else if (Rows.GetCount() > 0) {
				ResultSetWriter.SetRowCount(Request, Rows.GetCount());
				ResultSetWriter.WriteRows(Request, Rows);
			}
		}

		public virtual void Dispatch(DataRow2 row) {
			if (Repository != null) {
				SendUpdate(row);
				return;
			}
			AddRow(row);
		}

		public virtual void RunOperation(RecordReader reader) {
		}
		public virtual void AddRow(DataRow2 row) {
		}
		public virtual void SendUpdate(DataRow2 row) {
		}
		public virtual void BuildUpdateUrl() {
		}
	}
}

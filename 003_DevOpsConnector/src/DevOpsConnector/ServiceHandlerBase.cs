/*
 * Base for single-request GET services. Process runs Initialize, which configures the base command
 * and reads rows@next and a PageProvider taken from Request rather than from the context passed
 * in. It then runs Execute, which runs Prepare before handing Url, ResultPath and Operation to
 * OpSettings and calling ApplyOpSettings. Dispatch increments CallCount and runs OnRow, BeforeRow
 * and Finish in that order.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//
	internal abstract class ServiceHandlerBase : AzureDevOpsCommand, IOperation, IQueryHandler, IResultSink
	{
		protected internal string RowsNextKey = null;
		protected internal int CallCount = 0;
		protected internal IRecordSource PageProvider = null;

		  public virtual void Process(IRequestContext conn)
		  {
			Initialize(conn); // Initialize common objects.
			Execute(); // Send a request to server.
		  }

		public virtual void Initialize(IRequestContext info)
		{
			Execute(info);
			this.ResultPath = "/";
			Operation = "get";
			
			RowsNextKey = Settings.Dz("rows@next");
			PageProvider = (IRecordSource) Request.Di("PageProvider");
		}

		public virtual void Execute()
		{
			Prepare(); // Add specific info.


			// Add common info.
			OpSettings.Gh(Url);
			OpSettings.w(ResultPath);
			OpSettings.P(Operation);

			ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
		}

		public string GetNullText()
		{
			return null;
		}

		public abstract void Prepare(); // Set request info.

		public virtual void Dispatch(DataRow2 record)
		{
			CallCount++;
			OnRow(record);
			BeforeRow(record);
			Finish(record);
		}

		public virtual void BeforeRow(DataRow2 record)
		{
		}

		public virtual void OnRow(DataRow2 record)
		{
		}

		public virtual void Finish(DataRow2 record)
		{
			Request.Dj(); // Move to next row.
		}
	}
}

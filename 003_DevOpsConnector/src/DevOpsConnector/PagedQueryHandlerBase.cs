/*
 * Base for paged GET queries. Initialize reads the rows@next token, the PageProvider from the
 * request context and the page size, and enables token paging only for a PagedDataReader when
 * ShouldPage agrees. Execute calls BuildColumnsJson, which either sets up the reader on the first
 * paged call or works out Cursor. In the second case it passes paging to QueryBuilder, runs
 * Prepare and maps columns into OpSettings. ApplyOpSettings runs only while FirstPage is true.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//
	internal abstract class PagedQueryHandlerBase : AzureDevOpsCommand, IOperation, IResultSink, IQueryHandler
	{
		protected internal ObjectDictionary Result = null;
		protected internal ObjectDictionary Buffer = new ObjectDictionary();
		protected internal int RowCount = 0;
		protected internal bool PagingEnabled = false;
		/// <summary>
		/// Cleared on the first token-paged call, which also keeps Execute from calling
		/// ApplyOpSettings on that call.
		/// </summary>
		protected internal bool FirstPage = true;
		protected internal string NextToken = null;
		protected internal IRecordSource PageProvider = null;
		protected internal int PageSize = 0;
		protected internal int CurrentPageSize = 0;
		protected internal string Cursor = null;

		public abstract void Prepare(); // Set request info.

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

			NextToken = Settings.Dz("rows@next");
			PageProvider = (IRecordSource) info.Di("PageProvider");
			// Both sizes start from the PageSize setting, with 500 as the fallback argument.
			PageSize = CurrentPageSize = StringUtil.P(Settings.Dz("PageSize"), 500);
			PagingEnabled = (PageProvider is PagedDataReader) && ShouldPage();
		}

		public virtual void Execute()
		{
			BuildColumnsJson(); // Add specific info.
			if (FirstPage)
			{
				ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
			}
		}

		protected internal virtual void BuildColumnsJson() // Set request info.
		{
			if (PagingEnabled) // This connector supports the token-based paging.
			{
				// With paging on and no token yet, only the reader's page size and row offset are
				// set before returning. Prepare and the column mapping are skipped on this call.
				if (StringUtil.QL(NextToken)) // First call
				{
					((PagedDataReader) PageProvider).SetPageSize(CurrentPageSize);
					((PagedDataReader) PageProvider).SetRowOffset(StringUtil.P(Cursor, 0));
					((PagedDataReader) PageProvider).WriteRow("foo");
					FirstPage = false;
					return;
				}

				int[] pageFiveHundred = new int[1];
				Cursor = StringUtil.Tz(PagedDataReader.ParsePageKey(NextToken, pageFiveHundred));
			}
			else
			{
				// Without token paging, the cursor comes from the rows@next token, then the
				// previous Cursor, then "0", in the order the nested StringUtil.yG calls give
				// them.
				Cursor = StringUtil.yG(NextToken, StringUtil.yG(Cursor, "0")); // Set token
			}

			if (QueryBuilder != null)
			{
				QueryBuilder.Qe(PageSize);
				QueryBuilder.QU(Cursor);
				QueryBuilder.a();
			}

			Prepare(); // Add specific info.

			// Aggregate paths are prefixed with ResultPath, so ResultPath / with aggregate value
			// gives /value.
			string addedExps = StringUtil.QL(ResultPath) ? "" : ResultPath;
			for (int i = 0; i < TableMetadata.y(); i++)
			{
				ColumnInfo cols = TableMetadata.h(i);

				// Mapping:aggregate
				if (!StringUtil.QL(cols.GetExtraInfo("other:aggregate")))
				{
					string def = addedExps + cols.GetExtraInfo("other:aggregate");
					OpSettings.k(cols.GetColumnName(), def);
				}

				// Mapping:delimitedxpath
				string delimitedxpath = cols.GetExtraInfo("other:delimitedxpath");
				if (!StringUtil.QL(delimitedxpath))
				{
					OpSettings.X(cols.GetColumnName(), delimitedxpath);
				}

				ApplyColumn(cols);
			}

			// For each column flagged other:mirror, jsonInf.v() is copied into Settings under the
			// column name in lower case.
			if (QueryBuilder != null)
			{
				Enumerator2 colName = QueryBuilder.h().E();

				while (colName.Ur())
				{
					ColumnCondition jsonInf = QueryBuilder.h().P((string) colName.UY());
					if (jsonInf.w() != null && StringUtil.yc(jsonInf.w().GetExtraInfo("other:mirror"), false))
					{
						Settings.KU(jsonInf.w().GetColumnName().ToLower(), jsonInf.v());
					}
				}
			}
			Settings.KU("usetransformsink", "true");
			Settings.KU("transform:tableName", TableName);
			OpSettings.Gh(Url);
			OpSettings.w(ResultPath);
			OpSettings.P(this.Operation);
		}

		public virtual void ApplyColumn(ColumnInfo col)
		{
		}

		public virtual bool ShouldPage()
		{
			return true;
		}

		public virtual void RegisterTypes()
		{
		}

		public virtual void BeforeRow(DataRow2 record)
		{
		}

		public virtual void ProcessRow(DataRow2 record)
		{
		}

		public virtual void AfterRow(DataRow2 record)
		{
			Request.Dj(); // Move to next row.
		}

		/// <summary>
		/// Result keeps the dictionary of the first record only. Each record then runs ProcessRow,
		/// BeforeRow and AfterRow in that order, so an override of AfterRow replaces the move to
		/// the next row.
		/// </summary>
		public virtual void Dispatch(DataRow2 record)
		{
			RowCount++;

			if (Result == null)
			{
				Result = (ObjectDictionary) record.Dm();
			}

			ProcessRow(record);
			BeforeRow(record);
			AfterRow(record);
		}

		public string GetNullText()
		{
			return null;
		}

	}
}

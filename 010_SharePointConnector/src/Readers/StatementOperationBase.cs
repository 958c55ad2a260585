using System.Collections.Generic;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The base of the SharePoint write operations (insert, update, delete): the request item,
	/// connection and query they read, and the rows a batch call hands back.
	/// </summary>
	internal class StatementOperationBase
	{
		public RSBContext Context;

		public RSBItem RequestItem;

		public IDataConnection Connection;

		public SqlParser Query;

		/// <summary>The rows the batch call handed back, pushed after it.</summary>
		public List<ResultItem> PendingItems = new List<ResultItem>();

		/// <summary>The text of a statement of the batch.</summary>
		protected static class Batch
		{
			public static string M(SqlStatement statement)
			{
				return statement == null ? "" : statement.ToString();
			}
		}

		public void Initialize(RSBContext context)
		{
			Context = context;
			RequestItem = context.GetInputItem();
			Connection = context.GetObject("connection") as IDataConnection;
			Query = context.GetObject("query") as SqlParser;
		}

		/// <summary>
		/// Runs the table's batch procedure script (procedureName), when the connection has one,
		/// with the callback receiving its rows; false when there is none.
		/// </summary>
		public bool ExecuteBatch(string procedureName, RSBCallback callback)
		{
			CoreConnection core = Connection as CoreConnection;
			if (core == null || StringUtil.IsNullOrEmpty(procedureName) || core.FindScript(procedureName) == null)
			{
				return false;
			}
			Context.Call(procedureName, RequestItem, callback);
			return true;
		}

		/// <summary>Pushes the rows the batch call handed back.</summary>
		public void ProcessBatchResults(List<ResultItem> rows)
		{
			foreach (ResultItem row in rows)
			{
				Context.PushItem(row);
			}
			rows.Clear();
		}
	}
}

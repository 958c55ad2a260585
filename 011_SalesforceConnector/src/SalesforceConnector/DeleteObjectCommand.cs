/*
 * Handles a DROP statement by deleting a custom object through a metadata call. It rejects any
 * drop target other than a table, builds a deleteMetadata SOAP body naming the resolved,
 * lowercased table, and runs it with this object as the record callback.
 */
using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{

	internal class DeleteObjectCommand : SalesforceStatementProcessor, ICommand, IExecutionContext
	{
		public virtual void Execute(CommandContext proc)
		{
			Initialize(proc);
			// Check if it is a Table and return exception otherwise.
			bool R = "TABLE".Equals(ParsedStatement.GetDrop().DropTargetType());
			if (!R)
			{
				throw ErrorFactory2.L("300", "Only Tables can be used as DDL targets.");
			}
			TextBuilder sb;
			string tableName;
			sb = new TextBuilder();
			tableName = ResolveTableName(StripCustomSuffix, Connection, ParsedStatement.GetStatement().GetTableName()).ToLower();
			sb.du("<deleteMetadata xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
			sb.du("<type>CustomObject</type>");
			sb.du("<fullName>" + tableName + "</fullName>");
			sb.du("</deleteMetadata>");
			RequestParams.SetValue("soapbody", sb.ToString());
			RequestParams.SetValue("method", "delete");
			proc.Execute(new CreateObjectHandler(), RequestParams, this);
		}
		/// <summary>
		/// Every response row goes to HandleResponse, which does nothing, so a delete produces no
		/// result rows.
		/// </summary>
		void IExecutionContext.OnRecord(DataRow2 row) { HandleResponse(row); }
		public virtual void HandleResponse(DataRow2 row)
		{
		}
		public virtual string GetName5()
		{
			string sm;
			sm = "";
			return sm;
		}


		public DeleteObjectCommand()
		{
		}
	}
}

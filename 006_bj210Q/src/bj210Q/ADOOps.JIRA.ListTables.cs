/*
 * Publishes the fixed list of tables the connector offers, each with a description and optional
 * extra info. Attachments, Comments and Worklogs follow one pattern: an XPath for their own reply,
 * Id as the repeat element, a sub-path into the issue search reply, and IsSearch set to true. Only
 * Issues carries other:IsIssues, which SelectOperation.BS reads through GetExtraInfo to decide
 * whether a select is a search.
 */
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class ListTablesOperation : ListTablesOperationBase
	{
		public override void Bm ()
		{
			// Bm only delegates, so any change to the table list belongs in BL.
			this.BL ();
		}

		public override void BL ()
		{
			ListedTable table = new ListedTable ("Issues");
			table.SV ("Create, modify, delete and query Issues in JIRA.");
			table.h ("other:IsIssues", "true");
			table.h ("other:IsSearch", "true");
			j.Add (table);
			table = new ListedTable ("Users");
			table.SV ("Query the available Users in JIRA.");
			j.Add (table);
			table = new ListedTable ("Attachments");
			table.SV ("Query, insert and delete the available Attachments in JIRA.");
			table.h ("other:XPath", "/json/issues");
			table.h ("other:RepeatElement", "Id");
			table.h ("other:SubRepeatElement", "/json/issues/fields/attachment");
			table.h ("other:IsSearch", "true");
			j.Add (table);
			table = new ListedTable ("Projects");
			table.SV ("Query, update, insert and delete the available Projects in JIRA.");
			// Projects carries only a CloudXPath entry and none of the repeat or search keys the
			// other tables use.
			table.h ("other:CloudXPath", "/json/values");
			j.Add (table);
			table = new ListedTable ("Comments");
			table.SV ("Query, create, modify and delete the available Comment types in JIRA.");
			table.h ("other:XPath", "/json/comments");
			table.h ("other:RepeatElement", "Id");
			table.h ("other:SubRepeatElement", "/json/issues/fields/comment/comments");
			table.h ("other:IsSearch", "true");
			j.Add (table);
			table = new ListedTable ("Worklogs");
			table.SV ("Create, modify, delete and query the available Worklogs in JIRA.");
			table.h ("other:XPath", "/json/worklogs");
			table.h ("other:RepeatElement", "Id");
			table.h ("other:SubRepeatElement", "/json/issues/fields/worklog/worklogs");
			table.h ("other:IsSearch", "true");
			j.Add (table);
		}

		public override void OnRequestRow (ValueRow row)
		{
		}
	}
}

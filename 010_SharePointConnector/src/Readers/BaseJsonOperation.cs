using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The base of the JSON operations (get, tables, columns, test): the request item, context,
	/// connection and query it reads them from, the flattening names, and the reader that splits a
	/// document into rows at its JSONPath repeat elements.
	/// </summary>
	internal class BaseJsonOperation
	{
		/// <summary>The request item.</summary>
		public RSBItem m;

		public RSBContext i;

		public ConnectionInfo j;

		public SqlParser cqz;

		/// <summary>Whether paging is on for this call.</summary>
		public bool G;

		/// <summary>The cursor of a read begun by an earlier call.</summary>
		public RSBIterator e;

		/// <summary>The shared get operation that sees each row first when paging is on.</summary>
		public JsonGetOperation2 f;

		/// <summary>The separator of several URIs (the item's uriseparator) and the wildcard.</summary>
		public string K = ",";

		public char U = '*';

		/// <summary>Reads the request item, the connection and the parsed query from the context.</summary>
		public void w(RSBContext context)
		{
			i = context;
			m = context.GetInputItem();
			K = StringUtil.IfEmpty(m.GetAttr("uriseparator"), K);
			j = context.GetObject("connection") as ConnectionInfo;
			cqz = context.GetObject("query") as SqlParser;
		}

		/// <summary>Sets the shared get operation.</summary>
		public void q(JsonGetOperation2 operation)
		{
			f = operation;
		}

		/// <summary>Pushes the next page (at most pageSize rows) of the begun cursor.</summary>
		public void P(RSBItem item, int pageSize)
		{
			for (int n = 0; n < pageSize && e.HasNext(); n++)
			{
				StringUtil.wK(e.Next(), i.GetOutputItem(), false);
				i.PushItem();
			}
		}

		/// <summary>
		/// The name of the document's root table: the file name of the URI (the discovery URI, else
		/// the item's first URI) without its extension ("people" for ".../people.json?page=1"), else
		/// "JSONData".
		/// </summary>
		public static string k(RSBItem item, string discoveryUri)
		{
			string uri = StringUtil.IfEmpty(discoveryUri, item.GetAttr("uri", 0)) ?? "";
			int end = uri.IndexOfAny(new[] { '?', '#' });
			if (end >= 0)
			{
				uri = uri.Substring(0, end);
			}
			string name = System.IO.Path.GetFileNameWithoutExtension(uri.TrimEnd('/', '\\').Replace('\\', '/').Substring(uri.TrimEnd('/', '\\').Replace('\\', '/').LastIndexOf('/') + 1));
			return StringUtil.IsNullOrEmpty(name) ? "JSONData" : name;
		}

		/// <summary>
		/// Sets the repeat elements of a table: each ';'-joined path of a flattened document its
		/// own (outer first), or the parent's path joined with a child table's name; returns the
		/// parent's path.
		/// </summary>
		public static string s(RSBItem item, string jsonPath, string flattenMode, string parentName, string childName, string dataModel)
		{
			string parentPath = StringUtil.IfEmpty(jsonPath, "$");
			string[] paths = StringUtil.IsNullOrEmpty(childName) ? StringUtil.wU(parentPath, true, ";") : new[] { parentPath.TrimEnd('.') + "." + childName };
			for (int i = 0; i < paths.Length; i++)
			{
				item.SetAttr("repeatelement", paths[i], i);
			}
			return parentPath;
		}

		/// <summary>Sorts the paths so that parents come before their children (relational model).</summary>
		public static void X(StringList<string> paths, string dataModel)
		{
			DataModelNames.q(paths, dataModel);
		}

		/// <summary>Reads the document and hands each row, by the column items, to the callback.</summary>
		public void D(RSBContext context, RSBItem[] columns, RSBItem item, RSBCallback callback)
		{
			string[] names = new string[columns == null ? 0 : columns.Length];
			string[] paths = new string[names.Length];
			for (int n = 0; n < names.Length; n++)
			{
				names[n] = StringUtil.IfEmpty(columns[n].GetAttr("columnname"), columns[n].GetAttr("info:name"));
				paths[n] = StringUtil.IfEmpty(columns[n].GetAttr("other:xPath"), columns[n].GetAttr("other:jsonpath"));
			}
			DocumentFactory.PushRows(context, item, DocumentFactory.Load(context, item, true), names, paths, callback);
		}

		/// <summary>Reads the document and hands each row, by the table's columns, to the callback.</summary>
		public void r(RSBContext context, ArnPairList<string> selectedColumns, ColumnSet columns, RSBItem item, RSBCallback callback)
		{
			string[] names = new string[columns.t()];
			string[] paths = new string[names.Length];
			for (int n = 0; n < names.Length; n++)
			{
				names[n] = columns.w(n);
				paths[n] = StringUtil.IfEmpty(columns.dp(n, "other:xPath"), columns.dp(n, "other:jsonpath"));
			}
			DocumentFactory.PushRows(context, item, DocumentFactory.Load(context, item, true), names, paths, callback);
		}

		/// <summary>The vector-item reading: by column items or by the table's columns.</summary>
		public void t(RSBContext context, RSBItem[] columns, RSBItem item, RSBCallback callback)
		{
			D(context, columns, item, callback);
		}

		public void t(RSBContext context, ColumnSet columns, RSBItem item, RSBCallback callback)
		{
			r(context, null, columns, item, callback);
		}
	}
}

using System;
using System.Xml;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The base of the XML operations (select, columns, schema discovery and creation, test): the
	/// request item, context, connection and query it reads them from, the data-model names, and the
	/// reader that splits a document into rows at its repeat elements.
	/// </summary>
	internal class DataModelNames
	{
		/// <summary>The separator of several paths in one xpath value.</summary>
		public static string cra = ";";

		/// <summary>The default data model.</summary>
		public static string crb = "DOCUMENT";

		/// <summary>The relational data model.</summary>
		public static string crc = "RELATIONAL";

		/// <summary>
		/// The model whose tables are one per path (parent and excluded paths), upper case: the
		/// relational one, where the JSON operations compare with "RELATIONAL".
		/// </summary>
		public static string X = "RELATIONAL";

		/// <summary>The request item (also read as Input).</summary>
		public RSBItem cre;

		public RSBItem Input;

		public RSBContext B;

		public ConnectionInfo crf;

		public SqlParser A;

		/// <summary>Whether paging is on for this call.</summary>
		public bool L;

		/// <summary>The cursor of a result begun by an earlier call.</summary>
		public RSBIterator crg;

		/// <summary>The pass-through consumer that sees each item first when paging is on.</summary>
		public PassThroughOperation crh;

		/// <summary>The separator of several URIs (the item's uriseparator) and the wildcard.</summary>
		public string R = ",";

		public char G = '*';

		public string UriSeparator = ";";

		/// <summary>Reads the request item, the connection and the parsed query from the context.</summary>
		public void h(RSBContext context)
		{
			B = context;
			cre = context.GetInputItem();
			R = StringUtil.IfEmpty(cre.GetAttr("uriseparator"), R);
			Input = cre;
			crf = context.GetObject("connection") as ConnectionInfo;
			A = context.GetObject("query") as SqlParser;
		}

		public void Init(RSBContext context)
		{
			h(context);
		}

		/// <summary>Ends the call: the cursor is dropped.</summary>
		public void Finish()
		{
			if (crg != null)
			{
				crg.End();
				crg = null;
			}
		}

		/// <summary>Sets the pass-through consumer.</summary>
		public void g(PassThroughOperation operation)
		{
			crh = operation;
		}

		/// <summary>Pushes the rest of a begun cursor.</summary>
		public static void a(RSBContext context, RSBItem item, RSBIterator iterator)
		{
			while (iterator.HasNext())
			{
				RSBItem row = iterator.Next();
				StringUtil.wK(row, context.GetOutputItem(), false);
				context.PushItem();
			}
			iterator.End();
		}

		/// <summary>The data model of the item, or of the connection when the item has none.</summary>
		public static string b(RSBItem item, IDataConnection connection)
		{
			string model = item.GetAttr("datamodel");
			if (StringUtil.IsNullOrEmpty(model) && connection != null)
			{
				model = connection.GetConnectionProperty("DataModel");
			}
			return StringUtil.IfEmpty(model, crb);
		}

		/// <summary>Copies the table's document settings (its extra info) onto the item where unset.</summary>
		public static void F(RSBItem item, TableInfo table)
		{
			if (table == null)
			{
				return;
			}
			foreach (string name in new[] { "uri", "xpath", "jsonpath", "repeatelement", "format", "datamodel" })
			{
				string value = table.GetExtraInfo(name);
				if (!StringUtil.IsNullOrEmpty(value) && StringUtil.IsNullOrEmpty(item.GetAttr(name)))
				{
					item.SetAttr(name, value);
				}
			}
		}

		/// <summary>
		/// Sets the repeat elements of a table: the parent's path joined with the child's name, or
		/// else each ';'-separated path of the xpath (one table over several paths, as the JSON
		/// operations do); returns the path.
		/// </summary>
		public static string q(RSBItem item, string xpath, string parentName, string childName, string dataModel)
		{
			string path = StringUtil.IfEmpty(xpath, "");
			if (!StringUtil.IsNullOrEmpty(childName) && !path.EndsWith("/" + childName))
			{
				path = path.TrimEnd('/') + "/" + childName;
			}
			string[] paths = StringUtil.IsNullOrEmpty(childName) ? StringUtil.wU(path, true, cra) : new[] { path };
			for (int i = 0; i < paths.Length; i++)
			{
				item.SetAttr("repeatelement", paths[i], i);
			}
			return path;
		}

		/// <summary>Sorts the paths so that parents come before their children (relational model).</summary>
		public static void q(StringList<string> paths, string dataModel)
		{
			if (StringUtil.IfEmpty(dataModel, crb).ToUpper().Equals(crc))
			{
				paths.Sort((x, y) => x.Split('/').Length.CompareTo(y.Split('/').Length));
			}
		}

		/// <summary>Reads the document and hands each row, by the column items, to the callback.</summary>
		public void n(RSBContext context, RSBItem[] columns, RSBItem item, RSBCallback callback, bool pushNow)
		{
			string[] names = new string[columns == null ? 0 : columns.Length];
			string[] paths = new string[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = StringUtil.IfEmpty(columns[i].GetAttr("columnname"), columns[i].GetAttr("info:name"));
				paths[i] = columns[i].GetAttr("other:xPath");
			}
			DocumentFactory.PushRows(context, item, DocumentFactory.Load(context, item, false), names, paths, callback);
		}

		/// <summary>Reads the document and hands each row, by the table's columns, to the callback.</summary>
		public void n(RSBContext context, ColumnSet columns, RSBItem item, RSBCallback callback, bool pushNow)
		{
			string[] names = new string[columns.t()];
			string[] paths = new string[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = columns.w(i);
				paths[i] = columns.dp(i, "other:xPath");
			}
			DocumentFactory.PushRows(context, item, DocumentFactory.Load(context, item, false), names, paths, callback);
		}

		/// <summary>The dotted (vertically flattened) columns read the same way as the table's columns.</summary>
		public void a(RSBContext context, StringList<string> dottedColumns, ColumnSet columns, RSBItem item, RSBCallback callback, bool pushNow)
		{
			n(context, columns, item, callback, pushNow);
		}
	}
}

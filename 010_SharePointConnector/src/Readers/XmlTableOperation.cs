using System.Collections.Generic;
using System.Xml;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Samples the XML document of the request (its URI, split at its repeat elements or xpath) to
	/// "rowscandepth" rows (default 100) and pushes one item per column found: the child elements
	/// and attributes of the rows, in the order first seen, with their path and the type
	/// ColumnTypeDetector finds in the values sampled (strings with typedetectionscheme=None).
	/// </summary>
	internal class XmlTableOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			RSBItem item = context.GetInputItem();
			XmlDocument document = DocumentFactory.Load(context, item, false);
			int depth = StringUtil.ParseInt(item.GetAttr("rowscandepth"), 100);
			List<string> names = new List<string>();
			Dictionary<string, string> paths = new Dictionary<string, string>();
			ColumnTypeDetector detector = new ColumnTypeDetector();
			List<string> rowPaths = new List<string>();
			foreach (string repeat in Repeats(item))
			{
				rowPaths.Add(DocumentFactory.ToXPath(repeat).TrimEnd('/'));
			}
			// The paths of a relational table's child tables (excludecolumnpaths) are left out too.
			for (int i = 0; i < item.GetAttrCount("excludecolumnpaths"); i++)
			{
				rowPaths.Add(DocumentFactory.ToXPath(item.GetAttr("excludecolumnpaths", i)).TrimEnd('/'));
			}
			foreach (string repeat in Repeats(item))
			{
				string rowPath = DocumentFactory.ToXPath(repeat).TrimEnd('/');
				int rows = 0;
				foreach (XmlNode row in document.SelectNodes("/doc" + rowPath))
				{
					if (depth > 0 && rows++ >= depth)
					{
						break;
					}
					if (row.Attributes != null)
					{
						foreach (XmlAttribute attribute in row.Attributes)
						{
							Add(names, paths, attribute.Name, rowPath + "/@" + attribute.Name);
							detector.M(attribute.Name, attribute.Value);
						}
					}
					foreach (XmlNode child in row.ChildNodes)
					{
						// A child that is itself a row path (a deeper repeat element or a child table) gives
						// rows, not a column.
						if (child.NodeType == XmlNodeType.Element && !rowPaths.Contains(rowPath + "/" + child.Name))
						{
							Add(names, paths, child.Name, rowPath + "/" + child.Name);
							if (child.SelectSingleNode("*") == null)
							{
								detector.M(child.Name, child.InnerText);
							}
							else
							{
								// An element holding elements is text, whatever its inner text reads.
								detector.O(child.Name, "string");
							}
						}
					}
				}
			}
			foreach (string name in names)
			{
				context.SetOutput("ColumnName", name);
				context.SetOutput("SystemDataType", StringUtil.EqualsIgnoreCase(item.GetAttr("typedetectionscheme"), "none") ? "string" : detector.M(name));
				context.SetOutput("IsKey", "false");
				context.SetOutput("IsReadOnly", "false");
				context.SetOutput("other:xPath", paths[name]);
				context.PushItem();
			}
		}

		private static IEnumerable<string> Repeats(RSBItem item)
		{
			int count = item.GetAttrCount("repeatelement");
			if (count == 0)
			{
				return StringUtil.wU(item.GetAttr("xpath"), true, ";");
			}
			List<string> repeats = new List<string>();
			for (int i = 0; i < count; i++)
			{
				repeats.Add(item.GetAttr("repeatelement", i));
			}
			return repeats;
		}

		private static void Add(List<string> names, Dictionary<string, string> paths, string name, string path)
		{
			if (!paths.ContainsKey(name))
			{
				names.Add(name);
				paths[name] = path;
			}
		}
	}
}

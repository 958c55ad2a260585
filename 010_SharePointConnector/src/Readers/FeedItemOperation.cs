using System.Collections.Generic;
using System.Xml;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Finds the repeat elements of the item's XML document: each element path ("/people/row")
	/// where a parent holds its name more than once, in document order, one pushed item
	/// ("repeatelement") each; with none, the document element's path.
	/// </summary>
	internal class FeedItemOperation : RSBOperation
	{
		public string Info()
		{
			return "";
		}

		public void Exec(RSBContext context)
		{
			XmlDocument document = DocumentFactory.Load(context, context.GetInputItem(), false);
			XmlElement root = (XmlElement)document.DocumentElement.FirstChild;
			List<string> paths = new List<string>();
			Collect(root, "/" + root.Name, paths);
			if (paths.Count == 0)
			{
				paths.Add("/" + root.Name);
			}
			foreach (string path in paths)
			{
				context.GetOutputItem().ClearAttrs("*");
				context.SetOutput("repeatelement", path);
				context.PushItem();
			}
		}

		private static void Collect(XmlElement element, string path, List<string> paths)
		{
			Dictionary<string, int> counts = new Dictionary<string, int>();
			foreach (XmlNode child in element.ChildNodes)
			{
				if (child is XmlElement)
				{
					int count;
					counts.TryGetValue(child.Name, out count);
					counts[child.Name] = count + 1;
				}
			}
			foreach (XmlNode child in element.ChildNodes)
			{
				XmlElement childElement = child as XmlElement;
				if (childElement == null)
				{
					continue;
				}
				string childPath = path + "/" + childElement.Name;
				if (counts[childElement.Name] > 1 && !paths.Contains(childPath))
				{
					paths.Add(childPath);
				}
				Collect(childElement, childPath, paths);
			}
		}
	}
}

using System.Collections.Generic;
using System.IO;
using System.Text;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// CreateSchema for a JSON document: samples the columns the way GetSchema does
	/// (JsonStreamTableColumnsParser over the URI and the JSONPath) and writes a table script,
	/// TableName.rsd in FileLocation (or FileName), whose GET calls jsonproviderGet with the same
	/// settings.
	/// </summary>
	internal class JsonCreateSchemaOperation : RSBOperation, RSBCallback
	{
		private readonly List<RSBItem> columns = new List<RSBItem>();

		public string Info()
		{
			return "";
		}

		public void FireItem(RSBItem item)
		{
			RSBItem copy = new RSBItem();
			copy.CopyFrom(item);
			columns.Add(copy);
		}

		public void Exec(RSBContext context)
		{
			RSBItem input = context.GetInputItem();
			string tableName = input.GetAttr("TableName");
			if (StringUtil.IsNullOrEmpty(tableName))
			{
				throw new RSBException("JSONCreateSchema", "The TableName parameter must be set.");
			}
			string jsonPath = StringUtil.IfEmpty(input.GetAttr("jsonpath"), input.GetAttr("XPath"));
			if (input.GetAttrCount("repeatelement") == 0 && !StringUtil.IsNullOrEmpty(jsonPath))
			{
				string[] parts = StringUtil.wU(jsonPath, true, ";");
				for (int i = 0; i < parts.Length; i++)
				{
					input.SetAttr("repeatelement", parts[i], i);
				}
			}
			context.Call(new JsonStreamTableColumnsParser(), input, this);
			if (columns.Count == 0)
			{
				throw new RSBException("JSONCreateSchema", "No columns were able to be identified when generating the schema.  Please ensure the URI maps to a valid JSON document and that the JSONPath is correct.");
			}
			string fileName = input.GetAttr("FileName");
			if (StringUtil.IsNullOrEmpty(fileName))
			{
				string folder = input.GetAttr("FileLocation");
				if (StringUtil.IsNullOrEmpty(folder))
				{
					throw new RSBException("JSONCreateSchema", "You must set the FileLocation parameter for the schema file to be generated.");
				}
				fileName = Path.Combine(folder, tableName + ".rsd");
			}
			StringBuilder output = new StringBuilder();
			output.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">\n\n");
			output.Append("  <api:info title=\"").Append(Escape(tableName)).Append("\" desc=\"Generated schema file.\" xmlns:other=\"http://apiscript.com/ns?v1\">\n");
			foreach (RSBItem column in columns)
			{
				output.Append("    <attr name=\"").Append(Escape(column.GetAttr("ColumnName")))
					.Append("\" xs:type=\"").Append(Escape(StringUtil.IfEmpty(column.GetAttr("DataTypeName"), "string")))
					.Append("\" readonly=\"").Append(StringUtil.ToBool(column.GetAttr("IsReadOnly"), false) ? "true" : "false")
					.Append("\" key=\"").Append(StringUtil.ToBool(column.GetAttr("IsKey"), false) ? "true" : "false")
					.Append("\" other:xPath=\"").Append(Escape(column.GetAttr("xPath") ?? column.GetAttr("ColumnName"))).Append("\" />\n");
			}
			output.Append("  </api:info>\n\n");
			output.Append("  <api:set attr=\"DataModel\" value=\"").Append(Escape(StringUtil.IfEmpty(input.GetAttr("DataModel"), "DOCUMENT"))).Append("\" />\n");
			output.Append("  <api:set attr=\"URI\" value=\"").Append(Escape(input.GetAttr("URI"))).Append("\" />\n");
			output.Append("  <api:set attr=\"JSONPath\" value=\"").Append(Escape(jsonPath)).Append("\" />\n\n");
			output.Append("  <api:script method=\"GET\">\n");
			output.Append("    <api:set attr=\"method\" value=\"").Append(Escape(StringUtil.IfEmpty(input.GetAttr("Method"), "GET").ToUpper())).Append("\"/>\n");
			output.Append("    <api:call op=\"jsonproviderGet\">\n      <api:push/>\n    </api:call>\n  </api:script>\n\n");
			output.Append("</api:script>");
			FileWriterBase.WriteFile(context, output.ToString(), fileName, 2);
			context.SetOutput("result", "Success");
			context.PushItem("Schema: " + tableName + ".rsd", "The schema " + fileName + " was created.");
		}

		private static string Escape(string text)
		{
			return System.Security.SecurityElement.Escape(text ?? "");
		}
	}
}

namespace SharePointConnector
{
	using System;
	using RSSBus;

	/// <summary>
	/// Represents the XMLCreateSchema operation.  This operation accepts a URI "mapping" and XPath as parameters along with options for creating the schema.
	/// </summary>	
	internal class XmlSchemaCreator : DataModelNames, RSBOperation, RSBCallback
	{
		public void Exec(RSBContext context)
		{
			// This line initializes the RSBOperation and RSBContext objects, allowing the rest of your operation to run and to have access to those objects.
			Init(context);
			ConfigHelper.Log(LogCategory.Schema, "CreateSchema");
			foreach (string name in ColumnAttributeNames)
			{
				// Every width starts at zero, and FormatAttribute returns an empty string for an
				// attribute whose width is still zero. An attribute that no discovered column gave
				// a value for is therefore left out of every generated attr line.
				columnWidths.Set(name, 0);
			}
			// Modern output is the default, and legacy output is used only when the flag parses as
			// true.
			bool backwardsCompatible = StringUtil.ToBool(Input.GetAttr("BackwardsCompatibilityMode"), false);
			if (backwardsCompatible)
			{
				WriteLegacySchema(context);
			}
			else
			{
				WriteModernSchema(context);
			}
		}

		/// <summary>
		/// Generates a schema that uses a RepeatElement to split the XML into rows.
		/// </summary>
		public void WriteLegacySchema(RSBContext context)
		{
			ChkReqInput(Input, false);
			string method = StringUtil.IfEmpty(Input.GetAttr("Method"), "GET").ToUpper();
			string data = Input.GetAttr("Data");
			string contentType = Input.GetAttr("ContentType");
			string tableName = Input.GetAttr("TableName");
			string paramFileName = GetDestFileName(tableName);

			Input.SetAttr("table", tableName);

			//call into the XmlColumnsOperation class.
			context.Call(new XmlColumnsOperation(), Input, this);
			// The check runs before anything is appended, so a failed discovery leaves no partial
			// script and no file.
			if (columns.Count() == 0)
				throw new RSSBus.RSBException("XMLCreateSchema", "No columns were able to be identified when generating the schema.  Please ensure the URI maps to a valid XML document and that the XPath is correct.");

			// This must come first, because it opens the api:script element that is closed after
			// the default operations.
			WriteSchemaDefinition(tableName // Resource Name
				, false);

			output.Append("  <api:set attr=\"uri\" value=\"").Append(UnpackUri(Input.GetAttr("URI"))).Append("\" />\n\n");
			output.Append("  <!-- Column XPaths are relative to a RepeatElement that splits the XML into rows. -->\n");
			output.Append("  <api:set attr=\"RepeatElement\" value=\"").Append(EscapeXPath(Input.GetAttr("XPath"))).Append("\" />\n\n");

			WriteDefaultOperations(method, data, contentType);

			output.Append("</api:script>");

			WriteSchemaToFile(context, tableName, paramFileName);
		}

		/// <summary>
		/// Generates a schema using the data model, XPath and parent table path of the resource.
		/// </summary>
		public void WriteModernSchema(RSBContext context)
		{
			ChkReqInput(Input, true);
			string method = StringUtil.IfEmpty(Input.GetAttr("Method"), "GET").ToUpper();
			string data = Input.GetAttr("Data");
			string contentType = Input.GetAttr("ContentType");
			string tableName = Input.GetAttr("TableName");
			string paramFileName = GetDestFileName(tableName);

			Input.SetAttr("table", tableName);

			//Get the generateschemaoptions field parsed into a set, to differentiate the variable output.
			StringList<string> genSchemaOptions = new StringList<string>();
			// Options are upper-cased before they are split, so the checks against
			// XPATHOUTPUTPREFIX and OMITURI do not depend on case.
			string[] options = StringUtil.Split(StringUtil.IfEmpty(Input.GetAttr("generateschemaoptions"), "").ToUpper(), ",");
			for (int i = 0; i < options.Length; i++)
			{
				genSchemaOptions.Add(options[i]);
			}

			//Set the XPathOutputPrefix property when the option was requested.
			if (genSchemaOptions.Contains("XPATHOUTPUTPREFIX"))
			{
					// This must be set before discovery runs, so that the columns it returns
					// reflect the prefix option.
					Input.SetAttr("xpathoutputprefix", "true");
			}

			context.Call(new XmlColumnsOperation(), Input, this);
			if (columns.Count() == 0)
				throw new RSSBus.RSBException("XMLCreateSchema", "No columns were able to be identified when generating the schema.  Please ensure the URI maps to a valid XML document and that the XPath is correct.");

			//If we are writing a child table, we need to retrieve out the "XPath" of the parent element and the "ParentTablePath"
			//This informs, when child rows are selected, what data within the file is used as a source to generate the child table.
			string xpath = null;
			string parentTablePath = null;
			// A failed lookup is ignored. Then xpath and parentTablePath stay null, and the XPath
			// from the input is written instead.
			try 
			{
				EvdeFen.Sql.TableInfo resourceInfo = TableLookup.GetTable(context, tableName, false);
				xpath = resourceInfo.GetExtraInfo("xpath");
				parentTablePath = resourceInfo.GetExtraInfo("parenttablepath");
			} 
			catch (Exception) {}

			// This must come first, because it opens the api:script element that is closed after
			// the default operations.
			WriteSchemaDefinition(tableName // Resource Name
				, true);

			//Determine if the input is an XML table - alter data model accordingly.
			bool isXmlInput = StringUtil.IfEmpty(Input.GetAttr("XMLFormat"), "XML").ToUpper().Equals("XMLTABLE");
			if (isXmlInput)
			{
				output.Append("  <api:set attr=\"XMLFormat\" value=\"").Append(EscapeXPath(Input.GetAttr("XMLFormat"))).Append("\" />\n");
			}
			else 
			{
				output.Append("  <api:set attr=\"DataModel\" value=\"").Append(EscapeXPath(Input.GetAttr("DataModel"))).Append("\" />\n");
			}
			output.Append("  <api:set attr=\"PushAttributes\" value=\"").Append(EscapeXPath(StringUtil.IfEmpty(Input.GetAttr("PushAttributes"), "false").ToLower())).Append("\" />\n");

			if (!genSchemaOptions.Contains("OMITURI"))
			{
				output.Append("  <api:set attr=\"URI\" value=\"").Append(UnpackUri(Input.GetAttr("URI"))).Append("\" />\n");
			}
			output.Append("\n");

			//Write the XPath or Parent Table Path, getting the value from extended info or user inputs, depending upon what is known or not.
			if (!StringUtil.IsNullOrEmpty(xpath))
			{
				output.Append("  <api:set attr=\"XPath\" value=\"").Append(EscapeXPath(xpath)).Append("\" />\n");
			}
			else
			{
				output.Append("  <api:set attr=\"XPath\" value=\"").Append(EscapeXPath(Input.GetAttr("XPath"))).Append("\" />\n");
			}
			if (!StringUtil.IsNullOrEmpty(parentTablePath))
			{
				output.Append("  <api:set attr=\"ParentTablePath\" value=\"").Append(EscapeXPath(parentTablePath)).Append("\" />\n");
			}

			output.Append("\n");
			
			WriteDefaultOperations(method, data, contentType);

			output.Append("</api:script>");

			WriteSchemaToFile(context, tableName, paramFileName);
		}

		private void WriteSchemaDefinition(string tableName, bool isNewSchema)
		{
			output.Append("<api:script xmlns:api=\"http://apiscript.com/ns?v1\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">\n\n");
			output.Append("  <!-- See Column Definitions to specify column behavior and use XPaths to extract column values from XML. -->\n");
			output.Append("  <api:info title=\"").Append(UnwrapUri(tableName)).Append("\" desc=\"Generated schema file.\" xmlns:other=\"http://apiscript.com/ns?v1\">\n");
			output.Append("    <!-- You can modify the name, type, and column size here. -->\n");
			foreach (ColumnDefinition column in columns)
			{
				WriteColumnAsXmlToString(column, isNewSchema);
			}
			output.Append("  </api:info>\n\n");
		}

		/// <summary>
		/// Appends a string representation of the column as XML data to the output.
		/// </summary>
		private void WriteColumnAsXmlToString(ColumnDefinition column, bool isNewSchema)
		{
			//If making new schema, we need to take into account the casing on the ColumnName so that it remains "nice".  If backwards compatible, to not break functionality we will keep the column name directly as it is.
			string nameToMake = (isNewSchema) ? StringUtil.ToFriendlyName(column.ColumnName, false, true) : column.ColumnName;
			output.Append("    <attr").Append(FormatAttribute("ColumnName", nameToMake, "name"));
			output.Append(FormatAttribute("DataTypeName", column.DataTypeName, "xs:type"));
			if (column.IsReadOnly)
			{
				// "true" is one character shorter than "false", so one extra space keeps the
				// following attributes aligned.
				output.Append(" readonly=\"true\"  ");
			}
			else 
			{
				output.Append(" readonly=\"false\" ");
			}
			if (isNewSchema)
			{
				if (column.IsKey)
				{
					output.Append(" key=\"true\" ");
				}
				else 
				{
					// These spaces stand in for the key attribute, so key and non-key lines stay
					// aligned.
					output.Append("            ");
				}
			}

			output.Append(FormatAttribute("other:xPath", column.XPath));
			output.Append(FormatAttribute("other:valueFormat", column.ValueFormat));

			if (isNewSchema)
			{
				output.Append(FormatAttribute("References", column.References, "references"));
			}

			output.Append(" />\n");
		}

		private void WriteDefaultOperations(string method, string data, string contentType)
		{

			output.Append("  <!-- The GET method corresponds to SELECT. Here you can override the default processing of the SELECT statement. The results of processing are pushed to the schema's output. See SELECT Execution for more information. -->\n");
			output.Append("  <api:script method=\"GET\">\n");
			output.Append("    <api:set attr=\"method\" value=\"").Append(EscapeXPath(method)).Append("\"/>\n");
			// The content type is written only together with a request body; without data, both
			// are omitted.
			if (!StringUtil.IsNullOrEmpty(data))
			{
				if (!StringUtil.IsNullOrEmpty(contentType))
				{
					output.Append("    <api:set attr=\"contenttype\" value=\"").Append(EscapeXPath(contentType)).Append("\"/>\n");
				}
				output.Append("    <api:setc attr=\"data\">").Append(StringUtil.Escape(data)).Append("</api:setc>\n");
			}
			output.Append("    <api:call op=\"").Append(OperationName)
				.Append("\">\n");
			output.Append("      <api:push/>\n");
			output.Append("    </api:call>\n");
			output.Append("  </api:script>\n\n");

			output.Append("  <!-- To add support for INSERTS please see the INSERT Execution page within the help for further information and examples. -->\n");
			output.Append("  <api:script method=\"POST\">\n");
			output.Append("    <api:set attr=\"method\" value=\"POST\"/>\n");
			output.Append("    <api:call op=\"").Append(OperationName)
				.Append("\">\n");
			output.Append("      <api:throw code=\"500\" desc=\"Inserts are not currently supported.\"/>\n");
			output.Append("      <api:push/>\n");
			output.Append("    </api:call>\n");
			output.Append("  </api:script>\n\n");

			output.Append("  <!-- To add support for UPDATES please see the UPDATE Execution page within the help for further information and examples. -->\n");
			output.Append("  <api:script method=\"MERGE\">\n");
			output.Append("    <api:set attr=\"method\" value=\"PUT\"/>\n");
			output.Append("    <api:call op=\"").Append(OperationName)
				.Append("\">\n");
			output.Append("      <api:throw code=\"500\" desc=\"Updates are not currently supported.\"/>\n");
			output.Append("      <api:push/>\n");
			output.Append("    </api:call>\n");
			output.Append("  </api:script>\n\n");

			output.Append("  <!-- To add support for DELETES please see the DELETE Execution page within the help for further information and examples. -->\n");
			output.Append("  <api:script method=\"DELETE\">\n");
			output.Append("    <api:set attr=\"method\" value=\"DELETE\"/>\n");
			output.Append("    <api:call op=\"").Append(OperationName)
				.Append("\">\n");
			output.Append("      <api:throw code=\"500\" desc=\"Deletes are not currently supported.\"/>\n");
			output.Append("      <api:push/>\n");
			output.Append("    </api:call>\n");
			output.Append("  </api:script>\n\n");
		}

		private void WriteSchemaToFile(RSBContext context, string tablename, string filename)
		{
			string filenameToSaveAs = filename;
			// If splitting the path fails for any reason, the file is saved under the unchanged
			// name.
			try 
			{
			string cri_String_SchemaWithoutPath = StringUtil.GetFileNameWithoutExtension(filename);
			// The last occurrence of the bare name marks where the directory part ends. Only the
			// name is made friendly; the directory and the extension are kept as they were.
			int pathLen = filename.LastIndexOf(cri_String_SchemaWithoutPath);
			string cri_String_FilenameWithoutPath = StringSlicer.Substring(filename, 0, pathLen);
			filenameToSaveAs = cri_String_FilenameWithoutPath + StringUtil.ToFriendlyName(cri_String_SchemaWithoutPath, false, true) + StringUtil.GetExtension(filenameToSaveAs);
			}
			catch (Exception) {}

			FileWriter.WriteFile(context, output.ToString(), filenameToSaveAs, 2);
				context.SetOutput("result", "Success");
			// The pushed item names the table with an .rsd suffix, while its description gives the
			// actual saved path.
			context.PushItem("Schema: " + tablename + ".rsd", "The schema " + filenameToSaveAs + " was created.");
		}

		private string UnwrapUri(string tableName)
		{
			string resPath;
			if (StringUtil.IsNullOrEmpty(tableName))
			{
				resPath = tableName;
			}
			else 
			{
						// Non-empty names are escaped once; null and empty names are returned as
						// given.
						resPath = StringUtil.Escape(tableName);
			}

			return resPath;
		}

		private string EscapeXPath(string uriString)
		{
			string pathResult;
			// Null and empty input are returned unchanged.
			if (StringUtil.IsNullOrEmpty(uriString))
			{
				pathResult = uriString;
			}
			else 
			{
				uriString = StringUtil.Escape(uriString);
				// Backslashes are doubled before the brackets are prefixed. In the other order,
				// the backslash added before each bracket would itself be doubled. For example,
				// a[1]\b becomes a\[1\]\\b.
				uriString = uriString.Replace("\\", "\\\\").Replace("[", @"\[").Replace("]", @"\]");
				pathResult = uriString;
			}

			return pathResult;
		}

		//writes name with a value
		private string FormatAttribute(string name, string mix)
		{
			string result = FormatAttribute(name, mix, name);

			return result;
		}

		//writes an optional value, padded to the widest value of the attribute
		private string FormatAttribute(string name, string mix, string alias)
		{
			int columnNameSize = columnWidths.GetValue(name);

			if (columnNameSize == 0)
				return "";

			// The builder starts with one space, which separates this attribute from the text
			// before it whether or not a value is written.
			PathBuilder sbSpace = new PathBuilder(" ");

			mix = UnwrapUri(mix);

			int written;
			if (!StringUtil.IsNullOrEmpty(mix))
			{
				if (name.Length > 0)
				{
					sbSpace.Append(alias).Append("=\"").Append(mix).Append("\"");
				}
				written = mix.Length;
			}
			else
			{
				written = 0;
				// For an empty value, nothing is written, but the padding also covers the alias,
				// the equals sign and the two quotes (alias length + 3). For example, with alias
				// "name" and width 10, an empty value gives 17 spaces, which is exactly the length
				// of name="" followed by a 10-wide value.
				columnNameSize += alias.Length + 3;
			}

			// For example, with width 10 and value "Name", the text name="Name" is followed by 6
			// spaces, so the next attribute starts at the same offset on every line.
			for (int i = written; i < columnNameSize; i++)
			{
				sbSpace.Append(" ");
			}

			return sbSpace.ToString();
		}

		//this function will build a correct URI for the provider.
		private string UnpackUri(string urlInput)
		{
			string[] urlArray = StringUtil.Split(urlInput, UriSeparator);
			PathBuilder fullUri = new PathBuilder();
			for (int i = 0; i < urlArray.Length; i++)
			{
				if (i > 0)
				{
					fullUri.Append(",");
				}

				if (urlArray[i].ToLower().StartsWith("http://") || urlArray[i].ToLower().StartsWith("https://") || PathResolver.IsRemoteUri(urlArray[i]))
					fullUri.Append(urlArray[i].Replace("\\", "/"));
				else if (urlArray[i].StartsWith("file://"))
					fullUri.Append("file://").Append(StringUtil.NormalizePath(urlArray[i].Substring(7)));
				else 
					fullUri.Append(StringUtil.NormalizePath(urlArray[i]));
			}
			string encodedUri = EscapeXPath(fullUri.ToString());

			return encodedUri;
		}

		/// <summary>
		/// Determine the final file name to use as the destination for you schema. If the schema "FileName" paramter is not set explicitly, we will use the resource name as the schema name.
		/// </summary>
		/// <param name="tableName">The name of the resource that is being enumerated through discovery</param>
		/// <returns>The file name for the schema to write to, with path added in if that has been specified in the FileLocation property.</returns>
		private string GetDestFileName(string tableName)
		{
			string destFile;
			string paramFileName = Input.GetAttr("FileName");
			// If the FileName property was not set, then save a default setting.
			if (StringUtil.IsNullOrEmpty(paramFileName) || StringSlicer.EqualsIgnoreCase(paramFileName, tableName + ".rsd"))
			{
				string filelocation = "";
				//Check the FileLocation and CWD to determine the right path.
				if (!StringUtil.IsNullOrEmpty(Input.GetAttr("FileLocation")))
				{
					filelocation = StringUtil.IfEmpty(Input.GetAttr("FileLocation"), "");
				}
				else if (!StringUtil.IsNullOrEmpty(ConfigHelper.GetWorkingDirectory()))
				{
					filelocation = StringUtil.IfEmpty(ConfigHelper.GetWorkingDirectory(), "");
				}
				else 
				{
					throw new RSSBus.RSBException("XMLCreateSchema", "You must set the FileLocation parameter for the schema file to be generated.");
				}

				//Construct the path from the name.
				if (!StringUtil.IsNullOrEmpty(paramFileName))
				{
					destFile = StringUtil.CombinePath(filelocation, paramFileName);
				}
				else
				{
					destFile = StringUtil.CombinePath(filelocation, tableName + ".rsd");
				}
			}
			else 
			{
				// An explicit FileName other than the default is used as given, with no location
				// prepended.
				destFile = paramFileName;
			}

			return destFile;
		}

		//Gets info about the operation, shown in the help for the operation.
		public string Info()
		{
			return @"";
		}

		/// <summary>
		/// Checks whether the URI and XPath inputs for the schema construction are given together.  Throw an exception if this requirement is not met.
		/// </summary>
		/// <param name="resourceItem">The value of the 'resource' parameter in the input.</param>
		/// <param name="isNested">If true, XPath is not required.</param>
		private void ChkReqInput(RSBItem resourceItem, bool isNested)
		{
			bool uriNotSet = StringUtil.IsNullOrEmpty(resourceItem.GetAttr("uri"));
			bool xPathNotSet = !isNested && StringUtil.IsNullOrEmpty(resourceItem.GetAttr("xpath"));

			// This throws only when exactly one of the two values is missing; when both are
			// missing, it passes. In nested mode, XPath is never counted as missing, so only a
			// missing URI throws.
			bool anyMissing = uriNotSet || xPathNotSet;
			bool allMissing = uriNotSet && xPathNotSet;
			if (anyMissing && !allMissing)
			{
				throw new RSSBus.RSBException("XMLConnection", "A URI, JSONPath, and either a FileLocation or FileName parameter must be specified.");
			}
		}

		/// <summary>
		/// Collects each column returned by discovery and tracks the widest value of each attribute.
		/// </summary>
		/// <param name="item">The discovered column.</param>
		public void FireItem(RSBItem item)
		{
			ColumnDefinition column = new ColumnDefinition();

			column.ColumnName = item.GetAttr("ColumnName");
			column.DataTypeName = item.GetAttr("DataTypeName");
			column.IsReadOnly = StringUtil.ToBool(item.GetAttr("IsReadOnly"), false);
			column.IsKey = StringUtil.ToBool(item.GetAttr("IsKey"), false);
			column.XPath = item.GetAttr("other:xPath");
			column.ValueFormat = item.GetAttr("other:valueFormat");
			column.References = item.GetAttr("References");

			// Widths accumulate across all columns, so they must be complete before any line is
			// formatted; formatting starts only after discovery returns.
			foreach (string field in ColumnAttributeNames)
			{
				string strValue = item.GetAttr(field);
				// Attributes the column did not report are skipped, so they never widen the
				// column.
				if (strValue == null)
					continue;
				// The width is measured on the escaped text, because FormatAttribute pads the
				// escaped value, and the columns only line up if both use the same length.
				int cleansedLen = UnwrapUri(strValue).Length;
				if (cleansedLen > columnWidths.GetValue(field))
				{
					columnWidths.Set(field, cleansedLen);
				}
			}
			columns.Add(column);
		}

		private ArnPairList<ColumnDefinition> columns = new ArnPairList<ColumnDefinition>();
		private StringMap<string, int> columnWidths = new StringMap<string, int>();
		private PathBuilder output = new PathBuilder();
		protected internal string OperationName = "xmlproviderGet";
		private static string[] ColumnAttributeNames = {
  "ColumnName",      "DataTypeName",      "References",      "other:xPath",      "other:valueFormat"    };
	}

	/// <summary>
	/// Holds the discovered definition of a single column.
	/// </summary>
	internal sealed class ColumnDefinition
	{
		internal string ColumnName = @"";
		internal string DataTypeName = @"";
		internal bool IsReadOnly = false;
		internal bool IsKey = false;
		internal string XPath = @"";
		internal string ValueFormat = @"";
		internal string References = @"";
	}

	/// <summary>
	/// Operation that initializes and finishes without producing output.
	/// </summary>
	internal class XmlTableSchemaOperation : DataModelNames, RSBOperation
	{
		public void Exec(RSBContext context)
		{
			try {
				Init(context);

				Finish();

			} catch (Exception)
			{}
		}

		///<summary>
		///Gets info about the operation, shown in the help for the operation.
		///</summary>
		public string Info()
		{
			return @"";
		}

	}

}

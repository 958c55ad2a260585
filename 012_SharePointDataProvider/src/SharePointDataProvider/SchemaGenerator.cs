/*
 * Writes an .rsd schema file describing a SharePoint list. Execute runs a ListItemsOperation for
 * the list with this object as the sink, and each row delivered to OnResultReceived becomes a
 * ColumnDefinition in columns. The columns are then written as attr elements into an api:script
 * document, together with a GET script that reads the list through spsListItems. The text is saved
 * to the schema directory, and the file path and column count are output.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
namespace SharePointDataProvider
{
    internal class SchemaGenerator : IOperation, IResultSink
    {
        private RequestContext context;
        public string GetDefaultSource()
        {
            return "";
        }
        public void Execute(RequestContext request)
        {
            context = request;
            ConnectionParameters parameters = request.mH();
            parameters.mZ(request.mx());
            ConnectionInfo connection = (ConnectionInfo)request.GetNamedObject("connection");
            SharePointAuthHelper.ApplyConnectionProperties(request, parameters, connection);
            string table = request.GetInputValue("table");
            parameters.SetValue("list", table);
            // Reset before the list request so definitions from an earlier Execute are not carried
            // over.
            this.columns = new ValueList();
            ((DefinitionRegistrar)(object)request).Go(new ListItemsOperation(), parameters, this);
            string description = context.GetInputValue("TableDescription");
            // A missing or empty TableDescription gives a default such as "The SharePoint table
            // Tasks"; a period is appended when it is written.
            if (!(description != null && !description.Equals("")))
            {
                description = "The SharePoint table " + table;
            }
            string schemaFile = "";
            // The schemadirectory input takes precedence; without it the path comes from
            // connection.tW(), and when both are empty the error below is raised.
            if (!ExceptionHelper.IsNullOrEmpty(request.GetInputValue("schemadirectory")))
            {
                schemaFile = request.GetInputValue("schemadirectory");
            }
            else
            {
                schemaFile = connection.tW();
            }
            if (ExceptionHelper.IsNullOrEmpty(schemaFile))
            {
                throw ExceptionFactory.Create("SharePoint Exception", "You must specify the Location connection string property or specify the Schema Directory where the schema file will be written.");
            }
            // Adds PathSeparator.h() only when the path does not already end with it, so the
            // separator appears once before the file name.
            if (!schemaFile.EndsWith(PathSeparator.h()))
            {
                schemaFile += PathSeparator.h();
            }
            schemaFile = schemaFile + table + ".rsd";
            CamlBuilder script = new CamlBuilder();
            script.JJ("<api:script xmlns:api=\"http://apiscript.com/ns?v1\">\n\n");
            script.JJ("  <api:info title=\"" + Escape(table, true) + "\" description=\"" + Escape(description, true) + ".\">\n\n");
            // Makes the editing hint appear once, just before the first non-key column.
            bool commentWritten = false;
            for (int i = 0; i < this.columns.d(); i++)
            {
                string keyAttribute = "";
                SchemaGenerator.ColumnDefinition column = (SchemaGenerator.ColumnDefinition)this.columns.F(i);
                if (column.IsKey)
                {
                    // This text closes the xs:type value and opens a key attribute, and the "'
                    // description" that follows supplies the closing quote, giving
                    // xs:type='integer' key='true' description='...'.
                    keyAttribute = "' key='true";
                }
                else if (!commentWritten)
                {
                    script.JJ("    <!--You may add to or remove from the columns below.-->\n");
                    commentWritten = true;
                }
                // Each column becomes an attr element with its XSD type from GetXsdType and its
                // description, or the internal name when the description is empty; its SharePoint
                // type is kept in other.
                script.JJ("    <attr name='" + Escape(ExceptionHelper.qn(column.InternalName, false, true), true) + "' xs:type='" + column.GetXsdType() + keyAttribute + "' description='" + Escape(column.Description.Equals("") ? column.InternalName : column.Description, true) + "' readonly='true' other='" + Escape(column.SharePointType, true) + "'/>\n");
            }
            script.JJ("  </api:info>\n\n\n\n");
            script.JJ("<api:script method='GET'>\n");
            script.JJ("  <api:set attr='operationname' value='spsListItems'/>\n");
            script.JJ("  <api:set attr='list' value='" + Escape(table, true) + "'/>\n");
            script.JJ("  <api:set attr='maxresults' value=\"[_query.limit | def('')]\"/>\n");
            script.JJ("  <api:set attr='filter' value=\"[_input.CAMLQuery | def('')]\"/>\n");
            script.JJ("  <api:call op='sharepointadoExecuteOperation' output='outcol'>\n");
            script.JJ("    <api:map from='outcol' to='toout' map='* = *' />");
            script.JJ("    <api:push item='toout'/>\n");
            script.JJ("  </api:call>\n");
            script.JJ("\n</api:script>\n\n\n");
            script.JJ("</api:script>");
            SchemaFileWriter.b(context, script.ToString(), schemaFile, 2, false);
            context.SetOutputValue("result", "success");
            context.SetOutputValue("schemafile", schemaFile);
            context.SetOutputValue("columns", string.Concat(this.columns.d()));
            context.aP("Schema: " + table + ".rsd", "The schema " + schemaFile + " was created.");
        }
        /// <summary>
        /// Called for each row the list request delivers; every column gets the generated
        /// description and keeps IsKey false.
        /// </summary>
        public void OnResultReceived(ConnectionParameters result)
        {
            SchemaGenerator.ColumnDefinition column = new SchemaGenerator.ColumnDefinition();
            column.SharePointType = result.GetValue("type");
            column.InternalName = result.GetValue("name");
            column.DisplayName = result.GetValue("displayname");
            column.IsRequired = ExceptionHelper.ToBoolean(result.GetValue("isrequired"), false);
            column.Description = "An automatically generated column representing the " + column.DisplayName + " field in SharePoint.";
            this.columns.Add(column);
        }
        /// <summary>
        /// With escapeBrackets, backslashes are doubled before brackets are prefixed, so the
        /// backslashes added for brackets are not doubled again. That bracket step turns a[1] into
        /// a\[1\] and a\b into a\\b. Null or empty values are returned as they are.
        /// </summary>
        private string Escape(string value, bool escapeBrackets)
        {
            if (!ExceptionHelper.IsNullOrEmpty(value))
            {
                value = ExceptionHelper.ns(ExceptionHelper.ns(value));
                if (escapeBrackets)
                {
                    value = value.Replace("\\", "\\\\").Replace("[", "\\[").Replace("]", "\\]");
                }
            }
            return value;
        }
        private ValueList columns = new ValueList();
        /// <summary>
        /// One list column read from the list request; xsdType is filled in lazily from
        /// SharePointType.
        /// </summary>
        internal sealed class ColumnDefinition
        {
            public string InternalName;
            public string DisplayName;
            public string SharePointType;
            public string Description;
            private string xsdType = "";
            public bool IsKey = false;
            public bool IsRequired = false;
            public ColumnDefinition()
            {
            }
            /// <summary>
            /// An empty xsdType means the type is not yet resolved, so the mapping runs on the
            /// first call and its result is reused afterwards.
            /// </summary>
            public string GetXsdType()
            {
                if ("".Equals(xsdType))
                {
                    ResolveXsdType();
                }
                return xsdType;
            }
            /// <summary>
            /// Maps SharePoint field types to XSD names, so Counter gives integer and Currency
            /// gives decimal; any type not listed, including null, becomes string.
            /// </summary>
            private void ResolveXsdType()
            {
                if ("AllDayEvent".Equals(SharePointType) || "Attachments".Equals(SharePointType) || "Boolean".Equals(SharePointType) || "Recurrence".Equals(SharePointType))
                {
                    xsdType = "boolean";
                }
                else if ("Counter".Equals(SharePointType) || "Integer".Equals(SharePointType) || "WorkflowEventType".Equals(SharePointType) || "ModStat".Equals(SharePointType))
                {
                    xsdType = "integer";
                }
                else if ("Number".Equals(SharePointType))
                {
                    xsdType = "double";
                }
                else if ("Currency".Equals(SharePointType))
                {
                    xsdType = "decimal";
                }
                else if ("DateTime".Equals(SharePointType))
                {
                    xsdType = "datetime";
                }
                else
                {
                    xsdType = "string";
                }
            }
        }
    }
}

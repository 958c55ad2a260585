/*
 * Runs a metadata retrieve as a polling loop. The first pass sends a retrieve request built from
 * the input parameters and a package manifest, and each later pass asks for the status of the
 * returned async process id. Responses arrive through OnRecord into the shared responses list,
 * which ProcessRequest inspects after each handler call and clears before the next pass. A
 * succeeded status writes the returned zip to disk and emits one row with its path, and a failed
 * status emits one row with just the status. When a manifest file is given, the element callbacks
 * build key=value strings from its types elements, and BuildUnpackagedXml expands those strings
 * back into XML.
 */
namespace SalesforceConnector {
	using System;

    internal class MetadataRetriever : ICommand, IExecutionContext, IManifestListener {
        
        void ICommand.Execute(CommandContext context) { ProcessRequest(context); }
        public void ProcessRequest(CommandContext context)
        {
            // parameters starts as a copy of the input item plus the connection settings. It is
            // reused across polls, and its id value drives the loop.
            DataRow2 parameters = context.CreateRow();
            IAuditContext connection = (IAuditContext)context.GetObject("connection");
            StringUtil.NC(context.GetInputItem(), parameters, false);
            SessionConfigurator.ApplyConnectionProperties(context, parameters);
            // Poll wait in milliseconds, doubling after each wait: 1000, 2000, 4000 and so on.
            int delay = 1000;
            do
            {
                // With no id yet the retrieve has not started, so a new retrieve request is built.
                // Once a response carries an id, later passes switch to status checks.
                if (StringUtil.IsNullOrEmpty(parameters.GetValue("id")))
                {
                    TextBuilder request = new TextBuilder();
                    request.du("<retrieve xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
                    request.du("<retrieveRequest>");
                    request.du("<apiVersion>").du(connection.GetConnectionProperty("apiversion")).du("</apiVersion>");
                    if (!StringUtil.IsNullOrEmpty(parameters.GetValue("packageNames")))
                    {
                        request.du("<packageNames>").du(System.Security.SecurityElement.Escape(parameters.GetValue("packageNames"))).du("</packageNames>");
                    }
                    // SinglePackage defaults to false when it is unset.
                    request.du("<singlePackage>").du(SalesforceStatementProcessor.ToBoolText(parameters, "SinglePackage", false)).du("</singlePackage>");
                    if (!StringUtil.IsNullOrEmpty(parameters.GetValue("specificFiles")))
                    {
                        // The check runs only when SpecificFiles is set. It passes only when
                        // PackageNames is empty and SinglePackage is true; any other mix throws
                        // before a request is sent.
                        if (!(StringUtil.IsNullOrEmpty(parameters.GetValue("packageNames")) && StringUtil.GetBoolean(parameters.GetValue("SinglePackage"), false)))
                        {
                            throw ErrorFactory2.L("", "When setting 'SpecificFiles' parameter, 'PackageNames' must be set to null and 'SinglePackage' must be set to true.", new object[0]);
                        }
                    }
                    // Unpackaged types come from the manifest, or from the default CustomObject
                    // entry when no ManifestLocation is given, and they use the same API version
                    // as the request.
                    request.du(BuildUnpackagedXml(ReadManifestTypes(parameters.GetValue("ManifestLocation")), connection.GetConnectionProperty("apiversion")));
                    request.du("</retrieveRequest>");
                    request.du("</retrieve>");
                    parameters.SetValue("query", request.ToString());
                    // The repeat element path differs between the retrieve call and the status
                    // call, matching each response shape.
                    parameters.SetValue("repeatelementpath", "/Envelope/Body/retrieveResponse/result");
                }
                else
                {
                    parameters.SetValue("repeatelementpath", "/Envelope/Body/checkRetrieveStatusResponse/result");
                    // The process id is escaped before insertion, and includeZip asks for the
                    // archive in the same response.
                    parameters.SetValue("query", "<checkRetrieveStatus xmlns=\"http://soap.sforce.com/2006/04/metadata\"><asyncProcessId>" + System.Security.SecurityElement.Escape(parameters.GetValue("id")) + "</asyncProcessId><includeZip>true</includeZip></checkRetrieveStatus>");
                }
                // this is passed as the record sink, so response rows reach CollectRetrievedFile.
                context.Execute(new CheckDeployHandler(), parameters, this);
                for (int index = 0; index < responses.n(); index++)
                {
                    IResponseRecord response = (IResponseRecord)responses.V(index);
                    // Rows without an id are ignored.
                    if (StringUtil.IsNullOrEmpty(response.o("id")))
                    {
                        continue;
                    }
                    if (!StringUtil.IsNullOrEmpty(response.o("status")))
                    {
                        // A succeeded status ends the whole call after writing one row.
                        if (StringUtil.EqualsIgnoreCase(response.o("status"), "succeeded"))
                        {
                            string fileName = "retrieveResults.zip";
                            // DownloadLocation, when set, prefixes the fixed file name with a '/'
                            // separator, so out gives out/retrieveResults.zip.
                            if (!StringUtil.IsNullOrEmpty(context.GetInput("DownloadLocation")))
                            {
                                fileName = context.GetInput("DownloadLocation") + "/" + fileName;
                            }
                            FileReader.W(context, StringUtil.AR(response.o("zipFile")), fileName, 2);
                            DirectoryReader file = new DirectoryReader(fileName);
                            context.GetCurrentRow().dm(false);
                            context.AddColumn("Success", response.o("status"));
                            // FullPath comes from the DirectoryReader built on the written file
                            // name.
                            context.AddColumn("FullPath", file.c());
                            context.EndRow();
                            return;
                        }
                        // A failed status also ends the call, with only the status in the row.
                        if (StringUtil.EqualsIgnoreCase(response.o("status"), "failed"))
                        {
                            context.GetCurrentRow().dm(false);
                            context.AddColumn("Success", response.o("status"));
                            context.EndRow();
                            return;
                        }
                    }
                    try
                    {
                        // The wait happens only when context.GetInput("") is empty, and any
                        // exception from it is swallowed.
                        if (StringUtil.IsNullOrEmpty(context.GetInput("")))
                        {
                            System.Threading.Thread.Sleep(delay);
                            delay *= 2;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Any other status keeps polling with this response's id. If several responses
                    // carry ids, the last one wins.
                    parameters.SetValue("id", response.o("id"));
                }
                // responses must be cleared so that the next poll sees only its own rows. The loop
                // ends once no id is left.
                responses.Clear();
            } while (!StringUtil.IsNullOrEmpty(parameters.GetValue("id")));
        }
        
        /// <summary>
        /// Each entry is taken apart at ';' into key=value pairs. The key becomes the element name
        /// and only the value is escaped, so members=*;name=CustomObject becomes
        /// &lt;types&gt;&lt;members&gt;*&lt;/members&gt;&lt;name&gt;CustomObject&lt;/name&gt;&lt;/types&gt;,
        /// followed by one version element.
        /// </summary>
        private string BuildUnpackagedXml(string[] typeEntries, string apiVersion)
        {
            TextBuilder builder = new TextBuilder();
            builder.du("<unpackaged>");
            foreach (string typeEntry in typeEntries)
            {
                builder.du("<types>");
                foreach (string pair in StringUtil.dY(typeEntry, ';'))
                {
                    string[] keyValue = StringUtil.dY(pair, '=');
                    builder.du("<").du(keyValue[0]).du(">").du(System.Security.SecurityElement.Escape(keyValue[1])).du("</").du(keyValue[0]).du(">");
                }
                builder.du("</types>");
            }
            builder.du("<version>").du(apiVersion).du("</version>");
            builder.du("</unpackaged>");
            return builder.ToString();
        }
        
        private string[] ReadManifestTypes(string manifestLocation)
        {
            if (StringUtil.IsNullOrEmpty(manifestLocation))
            {
                // Without a manifest, every CustomObject member is requested.
                return new string[] { "members=*;name=CustomObject" };
            }
            DirectoryReader manifest = new DirectoryReader(manifestLocation);
            // Both DirectoryReader checks must pass; otherwise the error names the path from
            // manifest.c().
            if (!(manifest.o() && manifest.Z()))
            {
                throw ErrorFactory2.L("", "Should provide a valid retrieve manifest for unpackaged content. Looking for " + manifest.c(), new object[0]);
            }
            // typeEntries is replaced on each read so entries from an earlier manifest do not
            // carry over. CompleteTypeEntry fills it while the parser reads the file.
            typeEntries = new ItemList<string>();
            XmlDocumentWriter parser = new XmlDocumentWriter();
            parser.R(this);
            parser.x(false);
            parser.b(false);
            parser.Rh(manifestLocation);
            return StringUtil.AJ(typeEntries);
        }
        
        void IExecutionContext.OnRecord(DataRow2 row) { CollectRetrievedFile(row); }
        /// <summary>
        /// Stores each response record for ProcessRequest to inspect after the handler returns.
        /// </summary>
        public void CollectRetrievedFile(DataRow2 row)
        {
            IResponseRecord response = ((IResponseWrapper)(object)row).L();
            responses.Add(response);
        }
        
        public string GetSourceName()
        {
            return null;
        }
        
        /// <summary>
        /// The folder, file, type-list, attribute and element callbacks in this group have no
        /// effect. Only AppendElementStart, AppendText and CompleteTypeEntry build entries.
        /// </summary>
        public void OnFolderStart(string path)
        {
        }
        
        public void OnFolderEnd(string path)
        {
        }
        
        public void OnFileError(int code, string message)
        {
        }
        
        public void OnTypeListStart(string name, string[] values)
        {
        }
        
        public void OnTypeListEnd(string name)
        {
        }
        
        public void OnFileStart(string path)
        {
        }
        
        public void OnFileEnd(string path)
        {
        }
        
        public void OnAttribute(string name, string value)
        {
        }
        
        public void OnElement(string name, string value)
        {
        }
        
        /// <summary>
        /// A types start opens a new entry. Members and name starts each add key=, preceded by ';'
        /// when currentEntry.x() is above zero, so one types element with members * and name
        /// CustomObject yields members=*;name=CustomObject.
        /// </summary>
        public void AppendElementStart(string namespaceUri, string elementName, string qualifiedName, bool isEmpty)
        {
            if (StringUtil.EqualsIgnoreCase(elementName, "types"))
            {
                currentEntry = new TextBuilder();
            }
            if (StringUtil.EqualsIgnoreCase(elementName, "members"))
            {
                if (currentEntry.x() > 0)
                {
                    currentEntry.du(";");
                }
                currentEntry.du("members=");
            }
            if (StringUtil.EqualsIgnoreCase(elementName, "name"))
            {
                if (currentEntry.x() > 0)
                {
                    currentEntry.du(";");
                }
                currentEntry.du("name=");
            }
        }
        
        /// <summary>
        /// All text goes to the entry opened by the last types start, including text between
        /// elements.
        /// </summary>
        public void AppendText(string text)
        {
            currentEntry.du(text);
        }
        
        /// <summary>
        /// Closing a types element commits the entry; other end tags are ignored.
        /// </summary>
        public void CompleteTypeEntry(string namespaceUri, string elementName, string qualifiedName, bool isEmpty)
        {
            if (StringUtil.EqualsIgnoreCase(elementName, "types"))
            {
                typeEntries.Add(currentEntry.ToString());
            }
        }
        
        private ItemList<string> typeEntries;
        
        private TextBuilder currentEntry;
        
        /// <summary>
        /// Shared between CollectRetrievedFile, which adds records, and ProcessRequest, which reads
        /// them and clears the list after each poll.
        /// </summary>
        private IRecordList responses = new IRecordList();
    }
}

/*
 * Collects attachment files described by indexed command inputs, reads each one through
 * AttachmentUploadOperation, and returns them as one XML batch of Attachment sObjects in a single
 * XMLBatchContent column. Execute walks the input indexes until ObjectId is empty. For each index
 * it either expands a FolderPath into every file directly inside it or takes a single FileName and
 * FullPath pair. Each upload result is copied into an AttachmentRecord, which rejects empty
 * values, and serializeToBatch escapes and wraps all records once every index has been read. A
 * file that fails validation throws before anything is serialized.
 */
using System;

using EvdeFen.Sql;

namespace SalesforceConnector
{
    internal class AttachmentUploadCommand
        : SalesforceStatementProcessor
          , ICommand
    {
        #region  Core methods

        public void Execute(CommandContext sqlCommand)
        {
            Initialize(sqlCommand);

            // Index 0 is the first input set. The loop stops at the first index whose ObjectId is
            // null or empty, so a gap ends processing even if later indexes hold data.
            int index = 0;
            ItemList<AttachmentRecord> files = new ItemList<AttachmentRecord>();

            while (!StringUtil.IsNullOrEmpty(sqlCommand.GetInput("ObjectId", index)))
            {
                string folderPath = sqlCommand.GetInput("FolderPath", index);

                // FolderPath and FullPath cannot both be given for the same index.
                if (!StringUtil.IsNullOrEmpty(folderPath) && !StringUtil.IsNullOrEmpty(sqlCommand.GetInput("FullPath", index)))
                {
                    throw new ConnectorException("Please specify either a folderpath or fullpath and not both for object with index [" + index + "].");
                }

                // Inline base64 data on its own is accepted; in that case the single-file branch
                // below runs with whatever FileName and FullPath hold.
                if (StringUtil.IsNullOrEmpty(sqlCommand.GetInput("base64data", index)) && StringUtil.IsNullOrEmpty(folderPath) && StringUtil.IsNullOrEmpty(sqlCommand.GetInput("FullPath", index)))
                {
                    throw new ConnectorException("Please specify either a folderpath or fullpath for object with index [" + index + "].");
                }

                // All files of this index share one request row; only FileName and FullPath change
                // between uploads.
                DataRow2 request = sqlCommand.CreateRow();
                request.SetValue("ObjectId", sqlCommand.GetInput("ObjectId", index));
                request.SetValue("Base64Data", sqlCommand.GetInput("Base64Data", index));
                request.SetValue("isBatchUpload", "true");

                ItemList<string[]> fileList = new ItemList<string[]>();
                if (!StringUtil.IsNullOrEmpty(folderPath))
                {
                    fileList = ListFolderFiles(folderPath);
                }
                else
                {
                    fileList.Add(new string[] { sqlCommand.GetInput("FileName", index), sqlCommand.GetInput("FullPath", index) });
                }

                // Each pair holds the name first and the full path second, matching both
                // ListFolderFiles and the single-file branch.
                for (int i = 0; i < fileList.Count; i++)
                {
                    AttachmentRecord file = new AttachmentRecord();
                    request.SetValue("FileName", fileList.Get(i)[0]);
                    request.SetValue("FullPath", fileList.Get(i)[1]);

                    DataRow2[] uploaded = sqlCommand.ExecuteForRows(new AttachmentUploadOperation(), request);
                    // Only the first returned row is read. The && chain stops at the first empty
                    // value, so all four fields, ContentType included, must be non-empty for the
                    // record to be kept.
                    bool isValid = file.TrySetField("name", uploaded[0].GetValue("Filename"))
                        && file.TrySetField("parentid", uploaded[0].GetValue("ObjectId"))
                        && file.TrySetField("body", uploaded[0].GetValue("Body"))
                        && file.TrySetField("contenttype", uploaded[0].GetValue("ContentType"));
                    if (!isValid)
                    {
                        throw new ConnectorException("There was an error reading your request, make sure there an no empty files in the request.");
                    }

                    files.Add(file);
                }

                index++;
            }

            string serialized = serializeToBatch(files);
            sqlCommand.AddColumn("XMLBatchContent", serialized);
            sqlCommand.EndRow();
        }

        /// <summary>
        /// Lists only the direct entries of the folder that are files and does not descend into
        /// subfolders. Each path joins the folder's full path and the entry name with a backslash.
        /// </summary>
        public static ItemList<string[]> ListFolderFiles(string folderPath)
        {
            ItemList<string[]> files = new ItemList<string[]>();
            DirectoryReader folder = new DirectoryReader(folderPath);
            if (!folder.IsDirectory())
            {
                throw new ConnectorException("Unable list the files inside the folder, please make sure FolderPath references a directory.");
            }

            string[] names = folder.List();
            foreach (string name in names)
            {
                DirectoryReader entry = new DirectoryReader(folder.GetFullPath() + "\\" + name);
                if (entry.IsFile())
                {
                    files.Add(new string[] { entry.GetName(), entry.GetFullPath() });
                }
            }

            return files;
        }

        public static string GetColumnInfos(string fileName)
        {
            // The extension is everything after the last dot, lowercased, so Report.PDF gives pdf
            // and maps to application/pdf. For a name without a dot, LastIndexOf returns -1, so
            // the start is 0 and the whole name is treated as the extension, which usually falls
            // through to text/plain.
            string extension = StringHelper.Substring(fileName, fileName.LastIndexOf('.') + 1, fileName.Length).ToLower();
            switch (extension)
            {
                case "xls":
                    return "application/vnd.ms-excel";
                case "xlsx":
                    return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case "doc":
                    return "application/msword";
                case "docx":
                    return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case "htm":
                case "html":
                    return "text/html";
                case "pdf":
                    return "application/pdf";
                case "ppt":
                case "pps":
                    return "application/vnd.ms-powerpoint";
                case "odt":
                    return "application/vnd.oasis.opendocument.text";
                case "ods":
                    return "application/vnd.oasis.opendocument.spreadsheet";
                case "rtf":
                    return "application/rtf";
                case "csv":
                    return "text/csv";
                case "tsv":
                case "tab":
                    return "text/tab-separated-values";
                case "sxw":
                    return "application/vnd.sun.xml.writer";
                default:
                    return "text/plain";
            }
        }

        /// <summary>
        /// Produces a run of sObjects elements with no enclosing root element; an empty list gives
        /// an empty string.
        /// </summary>
        private string serializeToBatch(ItemList<AttachmentRecord> files)
        {
            TextBuilder soap = new TextBuilder();
            using (GenericEnumerator<AttachmentRecord> records = files.Iterate())
            {
                while (records.MoveNext())
                {
                    AttachmentRecord file = records.Current;
                    soap.Append("<sObjects xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:type='ns:Attachment' xmlns:ns='http://www.force.com/2009/06/asyncapi/dataload'>");
                    // SecurityElement.Escape replaces XML special characters, so names and base64
                    // bodies cannot break the markup.
                    soap.Append("<ns:Name>" + System.Security.SecurityElement.Escape(file.Name) + "</ns:Name>");
                    soap.Append("<ns:Body>" + System.Security.SecurityElement.Escape(file.Body) + "</ns:Body>");
                    soap.Append("<ns:Parentid>" + System.Security.SecurityElement.Escape(file.ParentId) + "</ns:Parentid>");
                    // The content type element is written only when a value is present.
                    if (!StringUtil.IsNullOrEmpty(file.ContentType))
                    {
                        soap.Append("<ns:Contenttype>" + System.Security.SecurityElement.Escape(file.ContentType) + "</ns:Contenttype>");
                    }
                    soap.Append("</sObjects>");
                }
            }

            string serialized = soap.ToString();
            return serialized;
        }
        #endregion

        #region  Map methods

        public string GetDefaultText()
        {
            string commandText = "";
            return commandText;
        }
        #endregion

        /// <summary>
        /// Holds the four Attachment values for one file; each starts as an empty string.
        /// </summary>
        private sealed class AttachmentRecord
        {
            public string Name;
            public string ParentId;
            public string Body;
            public string ContentType;

            public AttachmentRecord()
            {
                Name = "";
                ParentId = "";
                Body = "";
                ContentType = "";
            }

            private bool IsField(string field, string expected)
            {
                return StringUtil.EqualsIgnoreCase(field, expected);
            }

            /// <summary>
            /// Matches the field name case-insensitively. Returns true only when the name is one of
            /// the four known fields and the value is non-null and non-empty; otherwise nothing
            /// changes and the method returns false.
            /// </summary>
            public bool TrySetField(string field, string value)
            {
                if (IsField(field, "name") && !StringUtil.IsNullOrEmpty(value))
                {
                    Name = value;
                    return true;
                }
                if (IsField(field, "parentid") && !StringUtil.IsNullOrEmpty(value))
                {
                    ParentId = value;
                    return true;
                }
                if (IsField(field, "body") && !StringUtil.IsNullOrEmpty(value))
                {
                    Body = value;
                    return true;
                }
                if (IsField(field, "contenttype") && !StringUtil.IsNullOrEmpty(value))
                {
                    ContentType = value;
                    return true;
                }
                return false;
            }
        }
    }
}


/*
 * Turns a list of upload requests into one Bulk API XML batch of ContentVersion records. Execute
 * reads indexed inputs until an index has no FolderPath, FullPath or Base64Data. It expands each
 * index into one or more files and uploads each file through ContentDocumentUploadOperation. Every
 * field of the first response row is kept as a ContentEntry tagged with a running file number.
 * getXMLBatch groups those entries into sObjects elements, writeXMLTag emits one element per
 * field, and the XML becomes the XMLBatchContent column of a single output row.
 */
namespace SalesforceConnector
{
    class ContentVersionBatchWriter : SalesforceStatementProcessor, ICommand
    {
        public void Execute(CommandContext saveData)
        {
            Initialize(saveData);
            // i walks the indexed inputs, while attachmentRequestIndex counts uploaded files
            // across all inputs and becomes each entry's BatchIndex.
            int i = 0;
            int attachmentRequestIndex = 0;
            ItemList<string[]> fileList = new ItemList<string[]>();
            ItemList<ContentEntry> attachmentList = new ItemList<ContentEntry>();
            while (!(string.IsNullOrEmpty(saveData.GetInput("FolderPath", i)) && string.IsNullOrEmpty(saveData.GetInput("FullPath", i)) && string.IsNullOrEmpty(saveData.GetInput("Base64Data", i))))
            {
                string folderPath = saveData.GetInput("FolderPath", i);
                // Throws when FolderPath and FullPath are both set and no Base64Data is given.
                if (!(!string.IsNullOrEmpty(saveData.GetInput("Base64Data", i)) || string.IsNullOrEmpty(folderPath) || string.IsNullOrEmpty(saveData.GetInput("FullPath", i))))
                {
                    throw new ConnectorException("Please specify either a folderpath or fullpath and not both.");
                }
                if (!(!string.IsNullOrEmpty(saveData.GetInput("Base64Data", i)) || !string.IsNullOrEmpty(folderPath) || !string.IsNullOrEmpty(saveData.GetInput("FullPath", i))))
                {
                    throw new ConnectorException("Please specify either a folderpath or fullpath or the base64Data with the file type.");
                }
                // One record is built per input index and reused for every file of that index;
                // Title and FullPath are overwritten inside the file loop below.
                DataRow2 attachmentRecord = saveData.CreateRow();
                attachmentRecord.SetValue("Base64Data", saveData.GetInput("Base64Data", i));
                attachmentRecord.SetValue("FileExtension", saveData.GetInput("FileExtension", i));
                attachmentRecord.SetValue("isBatchUpload", "true");
                // A FolderPath expands to the files from AttachmentUploadCommand.ListFolderFiles;
                // otherwise the single title and FullPath pair is used. Each pair is read as title
                // at position 0 and path at position 1.
                if (!string.IsNullOrEmpty(folderPath))
                {
                    fileList = AttachmentUploadCommand.ListFolderFiles(folderPath);
                }
                else
                {
                    fileList.Add(new string[] { saveData.GetInput("title", i), saveData.GetInput("FullPath", i) });
                }
                for (int fileListIndex = 0; fileListIndex < fileList.Ih(); fileListIndex++)
                {
                    attachmentRecord.SetValue("Title", fileList.Bh(fileListIndex)[0]);
                    attachmentRecord.SetValue("FullPath", fileList.Bh(fileListIndex)[1]);
                    // Only the first returned row is read, and every one of its fields must be
                    // non-empty, or the whole batch is abandoned with a ConnectorException.
                    DataRow2[] attachmentResponse = saveData.ExecuteForRows((ICommand)new ContentDocumentUploadOperation(), attachmentRecord);
                    string[] attachmentResponseFields = attachmentResponse[0].ListNames();

                    for (int attachmentResponseIndex = 0; attachmentResponseIndex < attachmentResponseFields.Length; attachmentResponseIndex++)
                    {
                        string attachmentResponseField = attachmentResponseFields[attachmentResponseIndex];
                        if (!string.IsNullOrEmpty(attachmentResponse[0].GetValue(attachmentResponseField)))
                        {
                            attachmentList.Add(new ContentEntry(attachmentResponseField, attachmentResponse[0].GetValue(attachmentResponseField), attachmentRequestIndex));
                        }
                        else
                        {
                            throw new ConnectorException("There was an error reading your request, make sure there an no empty files in the request.");
                        }
                    }
                    // Incremented once per file, so two files from one folder get BatchIndex 0 and
                    // 1 and land in separate sObjects elements.
                    attachmentRequestIndex++;
                }
                // Cleared so that a later index taking the FullPath branch starts from an empty
                // list.
                fileList.Clear();
                i++;
            }
            string xmlBatch = getXMLBatch(attachmentList, "ContentVersion");
            saveData.AddColumn("XMLBatchContent", xmlBatch);
            saveData.EndRow();
        }

        /// <summary>
        /// Writes the field as an ns-prefixed element with its value XML-escaped; a pair with an
        /// empty name or value writes nothing.
        /// </summary>
        private void writeXMLTag(string fieldName, string fieldValue, TextBuilder xmlBuilder)
        {
            if (!(string.IsNullOrEmpty(fieldName) || string.IsNullOrEmpty(fieldValue)))
            {
                xmlBuilder.du("<ns:").du(fieldName).du(">").du(StringUtil.XmlEscape(fieldValue)).du("</").du(fieldName).du(">");
            }
        }

        /*This takes the batch of arrays and turns them into an XML document to be sent to the Bulk API*/
        private string getXMLBatch(ItemList<ContentEntry> batch, string objectType)
        {
            TextBuilder xmlBuilder = new TextBuilder();
            // Starting at -1, below any file number, makes the first entry open an sObjects
            // element. Consecutive entries with the same BatchIndex share one element, so indexes
            // 0,0,1 give two elements, the first with two fields.
            int sObjectID = -1;
            for (int sObjectIndex = 0; sObjectIndex < batch.Ih(); sObjectIndex++)
            {
                if (batch.Bh(sObjectIndex).BatchIndex != sObjectID)
                {
                    sObjectID = batch.Bh(sObjectIndex).BatchIndex;
                    if (xmlBuilder.x() > 0)
                    {
                        xmlBuilder.du("</sObjects>");
                    }
                    xmlBuilder.du("<sObjects xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:type='ns:" + objectType + "' xmlns:ns='http://www.force.com/2009/06/asyncapi/dataload'>");
                }
                writeXMLTag(batch.Bh(sObjectIndex).Name, batch.Bh(sObjectIndex).Content, xmlBuilder);
            }
            xmlBuilder.du("</sObjects>");
            return xmlBuilder.ToString();
        }

        public string GetDefaultName()
        {
            string name = "";
            return name;
        }

        /// <summary>
        /// One field of one uploaded file: the response field name, its value, and the file number
        /// used for grouping.
        /// </summary>
        public sealed class ContentEntry
        {
            public string Name;

            public string Content;

            public int BatchIndex;

            public ContentEntry(string name, string content, int batchIndex)
            {
                Name = name;
                Content = content;
                BatchIndex = batchIndex;
            }
        }
    }
}

using System;
using System.IO;
using System.Text;
using System.Xml;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsDownloadDocument, the download DownloadDocumentOperation hands to the dispatcher:
    /// Copy GetItem of the document (RemoteFile under Library, or its URL); the content goes to
    /// LocalFile, else to the FileDownloadStream object, else out as FileData (base64 unless
    /// Encoding is NONE).
    /// </summary>
    internal class GetItemOperation : DocumentOperationBase
    {
        protected override string Service
        {
            get { return "Copy"; }
        }

        protected override string Method
        {
            get { return "GetItem"; }
        }

        protected override void WriteParameters(StringBuilder body)
        {
            Param(body, "Url", DocumentUrl());
        }

        protected override void ReadResponse(XmlDocument response)
        {
            XmlNode stream = FirstElement(response, "Stream");
            byte[] content = Convert.FromBase64String(stream == null ? "" : stream.InnerText);
            string localFile = In("localfile");
            Stream target = context.GetNamedObject("FileDownloadStream") as Stream;
            if (!StringHelper.IsNullOrEmpty(localFile))
            {
                File.WriteAllBytes(localFile, content);
            }
            else if (target != null)
            {
                target.Write(content, 0, content.Length);
            }
            else
            {
                context.SetOutputValue("filedata", StringHelper.EqualsIgnoreCase(In("encoding"), "NONE") ? Encoding.UTF8.GetString(content) : Convert.ToBase64String(content));
            }
            context.SetOutputValue("result", "true");
            context.PushOutput();
        }
    }
}

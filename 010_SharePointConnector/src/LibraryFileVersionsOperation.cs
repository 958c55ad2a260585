/*
 * Lists the stored versions of one file in a document library. Exec sets the library on a document
 * client, calls ListVersions for the file, then reads each version back by index through the
 * client's getters and pushes one item per version. All callback methods are empty apart from
 * OnBinaryData, which forwards received bytes to BlobUploader using currentContext.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
   internal class LibraryFileVersionsOperation : RSBOperation, IDocumentCallback
   {
      public void Exec(RSBContext context)
      {
         this.currentContext = context;

         this.client = new DocumentClient(this);
         SharePointConnectionBuilder.ConfigureConnection(context, this.client);
         // Several other operations switch to the platform HTTP client on a restricted platform,
         // but this one refuses to run there and throws before any input is checked.
         if (StringUtil.IsRestrictedPlatform())
         {
            throw MessageCatalog.CreateException("SharePoint Exception", "This operation is not supported in the GAE platform.", new object[0]);
         }
         // Both library and file are required, and each is checked before SetLibrary is called.
         SharePointConnectionBuilder.RequireInput("library", context);
         SharePointConnectionBuilder.RequireInput("file", context);
         this.client.SetLibrary(context.GetInput("library"));
         string str = context.GetInput("file");
         // The catch covers every Exception, including failures while writing output inside the
         // loop, not only connection errors.
         try
         {
            this.client.ListVersions(str);
            SharePointConnectionBuilder.LogConnectionDetails(context, this.client);
            for (int i = 0; (i < this.client.GetVersionCount()); i++)
            {
               context.SetOutput("comments", this.client.GetVersionComments(i));
               context.SetOutput("createby", this.client.GetVersionCreatedBy(i));
               context.SetOutput("date", this.client.GetVersionDate(i));
               context.SetOutput("size", Convert.ToString(this.client.GetVersionSize(i)));
               context.SetOutput("url", this.client.GetVersionUrl(i));
               context.SetOutput("version", this.client.GetVersionLabel(i));
               // Each item's title combines the file and the version label; for example, file
               // Report.docx with label 2.0 gives "Report.docx version: 2.0".
               context.PushItem(str + " version: " + this.client.GetVersionLabel(i), null);
            }

         }
         catch (Exception err)
         {
            SharePointConnectionBuilder.LogConnectionFailure(context, this.client, err);
            SharePointConnectionBuilder.ThrowMappedError(context, err);
         }

      }

      public string Info()
      {
         string info = "";

         return info;
      }

      public void OnStatus(int i, string s)
      {
      }

      public void OnNamedEvent(string s, int i, string s1)
      {
      }

      public void OnInfo(int i, string s)
      {
      }

      public void OnFileInfo(string s, string s1, string s2, string s3, string s4, string s5, string s6, Boolean b)
      {
      }

      public void OnVersion(string s, string s1, string s2, long l, string s3, string s4)
      {
      }

      public void OnCount(int i)
      {
      }

      public void OnError(int i, string s)
      {
      }

      public void OnHeader(string s, string s1)
       {
       }

      public void OnDetail(int i, string s, string s1)
      {
      }

      public void OnFlags(string s, Boolean[] aboolean)
      {
      }

      public void OnRecordChanged(string s, string s1, string s2, string s3, string s4, Boolean b)
      {
      }

      /// <summary>
      /// cancel[0] goes into the upload and is replaced by its result, so the array acts as an
      /// in/out flag.
      /// </summary>
      public void OnBinaryData(byte[] bytes, string contentType, string fileName, string location, Boolean[] cancel)
      {
         try
         {
            cancel[0] = BlobUploader.Upload(this.currentContext, bytes, cancel[0]);
         }
         catch (Exception e)
         {
         }
      }

      public void OnText(string url)
      {
      }

      public void OnCode(int statusCode)
      {
      }

      public void OnChunk(int i, long l, int j, byte[] abyte)
      {
      }

      public void OnNotice(string s, int i, string s1)
      {
      }

      private RSBContext currentContext;

      private DocumentClient client;
   }
}

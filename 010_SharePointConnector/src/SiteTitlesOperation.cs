/*
 * Lists site titles and URLs without buffering. Exec configures a stream proxy with this object as
 * its listener and calls Flush, while QR writes each title and URL straight to the context as an
 * item. An RSBException raised while pushing is stored in pendingError instead of escaping QR, and
 * Exec throws it once Flush has returned and connection details are logged.
 */
using RSSBus;
using System;

namespace SharePointConnector
{
   internal class SiteTitlesOperation : RSBOperation, IListCallback
   {
		public void Exec(RSBContext context)
		{
			this.currentContext = context;

         this.proxy = new StreamProxy(this);
			SharePointConnectionBuilder.ConfigureConnection(context, this.proxy);
			if (StringUtil.IsRestrictedPlatform())
			{
				StringUtil.PrepareServiceCall(context, null);
				this.proxy.Query("UsePlatformHTTPClient=true");
			}
			

			// Flush sits in a catch for every Exception, so failures of any type are logged and
			// mapped.
			try
			{
				this.proxy.Flush();
				SharePointConnectionBuilder.LogConnectionDetails(context, this.proxy);
			}
			catch (Exception err)
			{
				SharePointConnectionBuilder.LogConnectionFailure(context, this.proxy, err);
				SharePointConnectionBuilder.ThrowMappedError(context, err);
			}

			// Each failing QR call overwrites pendingError, so with several failures only the last
			// one is thrown.
			if ((null != this.pendingError))
			{
				throw this.pendingError;
			}
		}

		public void R(string Title, string Url, string statusText, Boolean DefaultDocLib, string DefaultDocLibUrl) { }
		public void v(string Discussions_Title, string Discussions_Url, string Discussions_DefaultViewUrl, string Discussions_ImageUrl, string Discussions_ItemCount) { }
		public void Z(string Workspace_Title, string Workspace_Link, string Workspace_DefaultViewUrl, string Workspace_ImageUrl, int Workspace_weight) { }
		public void H(string Announcements_Title, int Announcements_Columns_Length, int Announcements_Columns_length, string Announcements_Columns_expires, string Announcements_Columns_created, string Announcements_Columns_modifid, string Announcements_Columns_modifiedBy, int Announcements_Columns_length1, string Announcements_Columns_content) { }
		public void Qu(int id, string Text) { }
		/// <summary>
		/// cancel[0] is passed to the upload and replaced by its result, acting as an in/out flag.
		/// </summary>
		public void xH(byte[] bytes, string contentType, string fileName, string location, Boolean[] cancel)
		{
			try
			{
				cancel[0] = BlobUploader.Upload(this.currentContext, bytes, cancel[0]);
			}
			catch (Exception e)
			{
			}
		}

		public void pN(string url) { }

		public void QR(string title, string url)
		{
			try
			{
				currentContext.SetOutput("Title", title);
				currentContext.SetOutput("Url", url);
				currentContext.PushItem();
			}
			catch (RSBException error)
			{
				this.pendingError = error;
			}
		}

		public void dH(string id, string statusCode, string description, string payload) { }
		public string Info()
		{
			return "";
		}
		 RSBContext currentContext;

		 RSBException pendingError;
      private StreamProxy proxy;
   }
}

/*
 * Sends HTTP requests to Azure Data Lake endpoints and picks bearer token, Shared Key or SAS
 * authorization from attributes on the item. Each request builds an HttpRequestConfig and a new
 * HttpExecution stored in cnv. GetResponseHeaders, CompleteSession and CloseSession therefore act
 * on the most recent request and must follow it, and concurrent requests on one instance would
 * replace each other's cnv.
 */
using System;
using RSSBus;
using SharePointConnector;

namespace SharePointConnector
{
    //// Sends HTTP requests to Azure Data Lake storage.
    sealed class DataLakeRequestSender
    {
        private HttpExecution cnv;

        /// <summary>
        /// Common Http method for all operations, Start.
        /// </summary>
        public string SendRequest(RSSBus.RSBItem item, string surl, string account, string httpMethod, HeaderMap extraHeaders)
        {
            return SendRequestWithBody(item, surl, account, httpMethod, extraHeaders, null);
        }

        public string SendRequestWithBody(RSSBus.RSBItem item, string surl, string account, string httpMethod, HeaderMap extraHeaders, byte[] data)
        {
            // Without a body dataLength is -1, which signs an empty Content-Length.
            HttpRequestConfig properties = BuildRequestConfig(item, surl, account, httpMethod, extraHeaders, data != null ? data.Length : -1);
			cnv = new HttpExecution(properties);
			if (data != null)
			{
				cnv.a(data);
			}

			string ret;
			try
			{
				ret = new HttpCommandRunner().Send(cnv, httpMethod);
			}
			finally
			{
				cnv.L();
			}
			return ret;
        }


        /// <summary>
        /// Common Http method for all operations, Callback.
        /// </summary>
        public void UploadStream(RSSBus.RSBItem item, ContentSource callback, string surl, string account, string httpMethod, HeaderMap extraHeaders)
        {
            HttpRequestConfig properties = BuildRequestConfig(item, surl, account, httpMethod, extraHeaders, -1);
			cnv = new HttpExecution(properties);
			cnv.t(callback);
			try
			{
				cnv.U(httpMethod);
			}
			finally
			{
				cnv.L();
			}
        }

        private HttpRequestConfig BuildRequestConfig(RSSBus.RSBItem item, string surl, string account, string httpMethod, HeaderMap extraHeaders, int dataLength)
        {
            HttpRequestConfig httpProperties = new HttpRequestConfig(item);
            httpProperties.SetUrl(surl);
            httpProperties.SetContentType(null);
            httpProperties.SetTransferDataLimit(10000000);

            string token = item.GetAttr("token");
            string accesskey = item.GetAttr("AccessKey");
            string sas = item.GetAttr("AzureSharedAccessSignature");
			// Precedence is token, then access key, then SAS; with none set, no authorization is
			// added.
			if (!StringUtil.IsNullOrEmpty(token))
			{
				httpProperties.SetAuthentication("Bearer " + token);
			}
			else if (!StringUtil.IsNullOrEmpty(accesskey))
			{
				if (extraHeaders == null)
				{
					extraHeaders = new HeaderMap();
				}
				if (!extraHeaders.ContainsKey("x-ms-date"))
				{
					// x-ms-date is added only when absent. It is part of the signed headers, so
					// signing and sending use the same map.
					extraHeaders.D("x-ms-date", DateTimeValue.F().xR("ddd, dd MMM yyyy HH:mm:ss") + " GMT");
				}
				if (!extraHeaders.ContainsKey("2018-03-28"))
				{
					extraHeaders.D("x-ms-version", "2018-03-28");
				}
				// The signature covers surl as given; the SAS branch is not reached when an access
				// key is set.
				httpProperties.SetAuthentication(AdlGen2RequestUtil.CreateAuthorization(accesskey, account, surl, httpMethod, (dataLength == -1) ? "" : StringUtil.xg(dataLength), "", extraHeaders));
			}
			else if (!StringUtil.IsNullOrEmpty(sas))
			{
				// endpoint already has ? so need to append params with &
				if (sas.StartsWith("?"))
				{
					sas = sas.Substring(1);
				}

				// Any leading '?' on the SAS is dropped first; the SAS is then joined with '&'
				// when the URL already has a query, otherwise with '?'.
				if (StringUtil.ww(surl, "?", true))
				{
					surl = surl + "&";
				}
				else
				{
					surl = surl + "?";
				}
				surl = surl + sas;
				httpProperties.SetUrl(surl);
			}

			// All extra headers are sent, including the date and version added above, so the
			// request carries what was signed.
			if (extraHeaders != null)
			{
				KeyEnumerator keys = StringUtil.TQ(extraHeaders);
				while (keys.mi())
				{
					string key = (string)keys.mB();
					httpProperties.AddHeader(key, (string)extraHeaders.w(key));
				}
			}

            return httpProperties;
        }

		public HeaderMap GetResponseHeaders()
		{
			// Null until the first request has been made.
			return (cnv != null)?cnv.P():null;
		}

		public void CloseSession()
		{
			if(cnv != null)
			{
				cnv.L();
			}
		}

		public void CompleteSession()
		{
			if(cnv != null)
			{
				cnv.U();
			}
		}
    }
}

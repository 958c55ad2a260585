using System;
using System.IO;
using System.Net;
using System.Text;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Sends the request of a custom script's httpGet, httpPost or httpUpload call: url, the
    /// header:name#/header:value# pairs, user and password for basic sign-in, and a body. Pushes
    /// http:statuscode and http:content.
    /// </summary>
    internal static class HttpOps
    {
        public static void Send(RSBContext context, string method, byte[] body, string contentType)
        {
            RSBItem input = context.GetInputItem();
            string url = input.GetAttr("url");
            if (string.IsNullOrEmpty(url))
            {
                throw new RSBException("HTTP", "The url input is required.");
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            int count = Math.Min(input.GetAttrCount("header:name"), input.GetAttrCount("header:value"));
            for (int i = 0; i < count; i++)
            {
                request.Headers[input.GetAttr("header:name", i)] = input.GetAttr("header:value", i);
            }
            if (!string.IsNullOrEmpty(input.GetAttr("user")))
            {
                request.Headers["Authorization"] = "Basic " + StringUtil.BC(input.GetAttr("user") + ":" + input.GetAttr("password"));
            }
            if (body != null)
            {
                request.ContentType = contentType;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            int status;
            string content;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    status = (int)response.StatusCode;
                    content = Read(response);
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    throw new RSBException("HTTP", ex.Message, ex);
                }
                status = (int)response.StatusCode;
                content = Read(response);
            }
            context.SetOutput("http:statuscode", status.ToString());
            context.SetOutput("http:content", content);
            context.PushItem();
        }

        private static string Read(WebResponse response)
        {
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}

using System.IO;
using System.Net;
using System.Text;

namespace SharePointDataProvider
{
    /// <summary>
    /// Sends an HttpRequest and keeps the status and the text of the response: j() posts without a
    /// body, d() deletes, q()/u() set the body that HttpSender posts.
    /// </summary>
    internal class HttpResponseReader
    {
        private readonly HttpRequest request;
        private byte[] body;
        private int status;
        private string responseText;

        public HttpResponseReader(HttpRequest request)
        {
            this.request = request;
        }

        /// <summary>Sets the body bytes.</summary>
        public void q(byte[] data)
        {
            body = data;
        }

        /// <summary>Sets the body text.</summary>
        public void u(string text)
        {
            body = text == null ? null : Encoding.UTF8.GetBytes(text);
        }

        /// <summary>Posts the request without a body.</summary>
        public void j()
        {
            Send("POST");
        }

        /// <summary>Sends the request as a DELETE.</summary>
        public void d()
        {
            Send("DELETE");
        }

        /// <summary>The status code of the response.</summary>
        public int e()
        {
            return status;
        }

        /// <summary>Sends the request with the method and returns the response text.</summary>
        internal string Send(string method)
        {
            HttpWebRequest web = (HttpWebRequest)WebRequest.Create(request.GetUrl());
            web.Method = method;
            if (request.GetAccept() != null)
            {
                web.Accept = request.GetAccept();
            }
            foreach (System.Collections.Generic.KeyValuePair<string, string> header in request.GetHeaders())
            {
                web.Headers[header.Key] = header.Value;
            }
            byte[] data = body ?? new byte[0];
            if (method != "GET" && method != "DELETE" || data.Length > 0)
            {
                web.ContentType = request.GetContentType();
                web.ContentLength = data.Length;
                using (Stream stream = web.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)web.GetResponse();
            }
            catch (WebException ex)
            {
                response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    throw;
                }
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                status = (int)response.StatusCode;
                responseText = reader.ReadToEnd();
            }
            return responseText;
        }
    }
}

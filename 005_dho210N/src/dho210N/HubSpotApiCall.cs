/*
 * Runs one HubSpot REST request described by a CommandProperties bag and turns the JSON reply into
 * rows. ExecuteRequest builds the query string and the OAuth header, then sets up a
 * PropertyJsonWriter with paging, static, aggregate and repeat paths. CallAPI then sends the
 * request with this object registered as the listener. Body chunks arrive in PushStreamContent,
 * which hands them to the writer and stores any failure in requestException for CallAPI to
 * rethrow; PushHeader passes the content type on. PerformWrite then asks for the next child page
 * when the reply reports more data. The writer field is shared by all of these, so it must exist
 * before the request is sent.
 */
using System;
using EvdeFen.Sql;
using dho210N;

#pragma warning disable 1591

namespace dho210N
{

	class HubSpotApiCall : RecordExtractExecutor, IHttpListener, IContentListener
	{

		/// <summary>
		/// Request URL, extended in place by ExecuteRequest as each encoded name=value pair is
		/// appended.
		/// </summary>
		private string apiUrl;

		private int statusCode;

        /// <summary>
        /// Set by PushStreamContent when handing a chunk to the writer throws, because the
        /// exception cannot travel back through the request callback; CallAPI rethrows it once
        /// Request returns, and while it is set later chunks are ignored.
        /// </summary>
        System.Exception requestException = null;

		PropertyJsonWriter writer = null;

		/// <summary>
		/// Receives every body chunk; after each push, the writer is handed whatever GetContent
		/// returns.
		/// </summary>
		DataStreamer streamer = new DataStreamer();

        public void ExecuteRequest(CommandProperties properties)
        {
            RestCommand cmd = new RestCommand(properties.GetConnection());
            apiUrl = properties.GetItem("url");
            // Names and values are paired by index, so unequal counts are rejected before any URL
            // text is built.
            if (properties.GetCounterpartCount("paramnames") != properties.GetCounterpartCount("paramvalues"))
            {
                throw HubSpotMessages.Create("ExecuteRequest", "The number of input parameter names must match the number of parameter values.");
            }
            bool addQuestionMark = (apiUrl.IndexOf("?") == -1);

            for (int i = 0; i < properties.GetCounterpartCount("paramnames"); i++)
            {
                if (addQuestionMark)
                {
					apiUrl += "?";
                    addQuestionMark = false;
                }
                else
                {
                    if (!(apiUrl.EndsWith("?") || apiUrl.EndsWith("&")))
                    {
						apiUrl += "&";
                    }
                }
				apiUrl += Utils.EncodeUrl(properties.GetItem("paramnames", i)) + "=" + Utils.EncodeUrl(properties.GetItem("paramvalues", i));
            }
            if (apiUrl.EndsWith("?") || apiUrl.EndsWith("&"))
            {
                apiUrl = apiUrl.Substring(0, apiUrl.Length - 1);
            }

            OAuthSettings oauth = OAuthSettings.Create(properties.GetConnection());
            oauth.SetVersion("2.0");

            // On unless requireaccesstoken says otherwise. The authorization is generated for
            // method GET and the final URL with its query string, so it has to come after the
            // parameters are appended.
            if (Utils.ToBool(properties.GetItem("requireaccesstoken"), true))
            {
                cmd.SetOAuthHeader(OAuth.GenerateAuthorization(oauth, "GET", apiUrl));
            }

            string requestType = Utils.ToString(properties.GetItem("requesttype"), "GET");

            // Several alternative reply fields are folded into three shared names, offset, total
            // and has-more; PerformWrite reads offset and has-more from these to decide on another
            // page.
            XPathSchema resultSchema = new XPathSchema();
            resultSchema.Add("/json/paging/next/after", "offset");
            resultSchema.Add("/json/offset", "offset");
            resultSchema.Add("/json/vid-offset", "offset");
            resultSchema.Add("/json/vidOffset", "offset");
            resultSchema.Add("/json/time-offset", "offset");
            resultSchema.Add("/json/total_count", "total");
            resultSchema.Add("/json/total", "total");
            resultSchema.Add("/json/has-more", "has-more");
            resultSchema.Add("/json/hasMore", "has-more");

            // staticxpaths and staticnames, like elementmap:path and elementmap:name below, are
            // paired by index and added after the paging paths.
            for (int i = 0; i < properties.GetCounterpartCount("staticxpaths"); i++)
            {
                resultSchema.Add(properties.GetItem("staticxpaths", i), properties.GetItem("staticnames", i));
            }

            for (int i = 0; i < properties.GetCounterpartCount("elementmap:path"); i++)
            {
                resultSchema.Add(properties.GetItem("elementmap:path", i), properties.GetItem("elementmap:name", i));
            }

            // Aggregate paths go into their own schema, handed to the writer separately from the
            // row schema.
            XPathSchema aggregateSchema = new XPathSchema();
            for (int i = 0; i < properties.GetCounterpartCount("aggregatexpaths"); i++)
            {
                aggregateSchema.Add(properties.GetItem("aggregatexpaths", i), properties.GetItem("aggregatenames", i));
            }

            writer = new PropertyJsonWriter(properties);
            writer.SetPushSingleAttrValue(Utils.ToBool(properties.GetItem("pushsingleattrvalue"), true));
            writer.SetHasSchema(false);
            writer.SetResetColumns(false);
            writer.SetSupportChildPaging(true);

            // Sink mode turns on PropertyJsonWriter's own column handling in EndElement and forces
            // pushsingleattrvalue off, overriding the value set just above.
            if (Utils.ToBool(properties.GetItem("setusesink"), false))
            {
                writer.SetUseSink(true);
                writer.SetMatchProperties(Utils.ToBool(properties.GetItem("matchProperties"), false));
                writer.SetPushSingleAttrValue(false);
            }

            writer.SetAggregateSchema(aggregateSchema);
            writer.SetAggregateFormat(Utils.ToString(properties.GetItem("aggregateformat"), "json"));
            writer.SetReplicationMode(JsonResultWriter.UserDefinedMode);

            // The sub-repeat list is only set when at least one subrepeatpath is configured.
            if (properties.GetCounterpartCount("subrepeatpath") > 0)
            {
                var paths = new ArrayList<string>();
                for (var i = 0; i < properties.GetCounterpartCount("subrepeatpath"); i++)
                {
                    paths.Add(properties.GetItem("subrepeatpath", i));
                }
                writer.SetSubRepeatPath(paths);
                writer.SetIsSubRepeatUseOther(false);
            }

            var pushRepeatElement = properties.GetItem("pushrepeatelementname");
            if (!Utils.IsNulls(pushRepeatElement))
            {
                writer.SetPushRepeatElement(true, pushRepeatElement);
            }

            // GetRepeatXPaths reads writer.GetUseSink, so it must run after the sink settings
            // above.
            ArrayList<string> repeatElements = GetRepeatXPaths(properties);

            writer.SetSchema(resultSchema, repeatElements, true);
            // The content type is only set for these exact upper-case method names; any other
            // requesttype sends no content type.
            if (requestType.Equals("POST") || requestType.Equals("PUT") || requestType.Equals("PATCH"))
            {
                cmd.SetRequestContentType(Utils.ToString(properties.GetItem("contenttype"), "application/json"));
            }

            cmd.SetRequestUrl(apiUrl);

            // Retry status code 500 unless RetryStatusCodes is specified.
            if (Utils.IsNulls(properties.GetItem("RetryStatusCodes")))
            {
                cmd.SetRetryStatusCodes(new int[] { 500 });
            }
            // The listener is added before CallAPI so that header and body callbacks during the
            // request reach PushHeader and PushStreamContent.
            RestRequest request = new RestRequest(cmd);
            request.AddRequestListener(this);
            request.SetBody(properties.GetItem("postdata"));
            CallAPI(request, requestType, properties);
            // Kept for GetStatusCode after the call has finished.
            statusCode = request.GetStatusCode();
            // Requests the next child page, if any, using the offset name built into resultSchema.
            PerformWrite(writer, properties, "offset");
        }

        /// <summary>
        /// With sink mode on and propertyrepeatelement entries present, each path is expanded once
        /// per idlist entry by swapping its /json/contacts, /json/deals or /json prefix for
        /// /json/&lt;id&gt;. Example: "/json/contacts/properties" with ids 7 and 9 gives
        /// "/json/7/properties" and "/json/9/properties". Without idlist entries the paths are used
        /// as given. In every other case the plain repeatelement list is returned, which may be
        /// empty.
        /// </summary>
        private ArrayList<string> GetRepeatXPaths(CommandProperties properties)
        {
            ArrayList<string> repeatElements = new ArrayList<string>();
            if (properties.GetCounterpartCount("propertyrepeatelement") > 0 && writer.GetUseSink())
            {
                for (int i = 0; i < properties.GetCounterpartCount("propertyrepeatelement"); i++)
                {
                    var xpath = properties.GetItem("propertyrepeatelement", i);
                    if (properties.GetCounterpartCount("idlist") > 0)
                    {
                        for (var j = 0; j < properties.GetCounterpartCount("idlist"); j++)
                        {
                            var specifiedId = properties.GetItem("idlist", j);
                            if (xpath.StartsWith("/json/contacts"))
                            {
                                repeatElements.Add(xpath.Replace("/json/contacts", "/json/" + specifiedId));
                            }
                            else if (xpath.StartsWith("/json/deals"))
                            {
                                repeatElements.Add(xpath.Replace("/json/deals", "/json/" + specifiedId));
                            }
                            else
                            {
                                repeatElements.Add(xpath.Replace("/json", "/json/" + specifiedId));
                            }
                        }
                    }
                    else
                    {
                        repeatElements.Add(xpath);
                    }
                }
            }
            else
            {
                for (int i = 0; i < properties.GetCounterpartCount("repeatelement"); i++)
                {
                    repeatElements.Add(properties.GetItem("repeatelement", i));
                }
            }
            return repeatElements;
        }

        /// <summary>
        /// A next child call is only triggered when no rows are pending, the paging value is
        /// present, non-empty and not "0", and has-more parses as true (absent or unparsable counts
        /// as false). The paging value is passed on through the childpagingrow property.
        /// </summary>
        private static void PerformWrite(JsonResultWriter writer, CommandProperties properties, string paginationTag)
        {
            if (writer.GetPendingRowCount() == 0 && writer.GetSchemaValues().ContainsKey(paginationTag) &&
                 !Utils.IsNulls(writer.GetSchemaValues().Get(paginationTag).Get(0)) && !Utils.EqualsIgnoreCase(writer.GetSchemaValues().Get(paginationTag).Get(0), "0") &&
                 writer.GetSchemaValues().Contains("has-more") && Utils.ToBool(writer.GetSchemaValues().Get("has-more").Get(0), false))
            {
                properties.Set("childpagingrow", writer.GetSchemaValues().Get(paginationTag).Get(0));
                properties.OnPerformNextChildCall();
            }
        }

        public int GetStatusCode()
        {
            return statusCode;
        }

		public string GetResponseUri()
		{
            return "";
        }

        /// <summary>
        /// Sends the request and maps failures. A ProviderException passes through unchanged and
        /// leaves the writer open. An empty message becomes a RequestException. A 403 about the
        /// oauth-token is reworded. A GET that ends in 404 is not rethrown, so the call returns
        /// with the writer closed and no error. Any other failure closes the writer and throws a
        /// RequestException.
        /// </summary>
        public void CallAPI(RestRequest http, string requestType, CommandProperties properties)
        {
            bool success = true;
            try
            {
                http.Request(requestType);
                // A failure stored by PushStreamContent during the transfer is raised here, so it
                // goes through the same mapping as a transport error.
                if (requestException != null)
                {
                    throw requestException;
                }
            }
            catch (System.Exception ex)
            {
                if (ex is ProviderException)
                {
                    throw (ProviderException)ex;
                }

                var errorMsg = Utils.GetMessage(ex);

                if (Utils.IsNulls(errorMsg))
                {
                    throw new RequestException(Utils.GetMessage(ex));
                }

                // When the permissions phrase is present, the message is cut at that phrase and
                // prefixed with "The authorized token ", so the reply's wording of the token
                // itself is dropped.
                if (http.GetStatusCode() == 403 && errorMsg.Contains("This oauth-token"))
                {
                    if (errorMsg.IndexOf("does not have proper permissions!") > -1)
                    {
                        errorMsg = StringUtils.Substring(errorMsg, errorMsg.IndexOf("does not have proper permissions!"));
                        errorMsg = "The authorized token " + errorMsg;
                    }

                    throw new RequestException(errorMsg);
                }
                else if (requestType.Equals("GET") && http.GetStatusCode() == 404)
                {
                    success = false;
                }
                else
                {
                    success = false;
                    throw new RequestException(errorMsg);
                }
            }
            finally
            {
                // The writer is closed only on the paths that set success to false; the request
                // object is freed on every path.
                if (!success)
                {
                    writer.Close();
                }

                http.Free();
            }
        }

        /// <summary>
        /// These interface callbacks have no work to do here; only PushHeader and PushStreamContent
        /// feed the writer.
        /// </summary>
        public void StatusReceived(int statusCode, string description)
        {
        }

        public void HttpTransferInfo(string method, int type, string info)
        {
        }

        public void LogMessage(int level, string message)
        {
        }

        public void SetResultSetCount(int count)
        {
        }

        public void HeaderReceived(int index, string header)
        {
        }

        public void PushHeader(string name, string value)
        {
            // The header name is matched case-insensitively, and its value tells the writer how to
            // read the body.
            if (Utils.EqualsIgnoreCase(name, "content-type"))
            {
                writer.SetContentType(value);
            }
		}

        public void PushContent(int type, string content, string charsetImpliedByContentType)
        {
        }

        public void PreprocessFile(string localPath, bool[] shouldDelete)
        {
        }

        public void PreprocessData(byte[] data, string charset, string contentTypeHeader, string isPrediction, bool[] shouldDelete)
        {
        }

        public void Finish(string localPath)
        {
        }

        public void PushAttribute(string file, string path, string href, string title, string rel, bool bIsRepairXmlFormat)
        {
        }

        public void SetRunningTotal(int i)
        {
        }

        public void SetContentType(string format, int resultSetNumber, string rootTag)
        {
        }

        public void PushStreamContent(int type, long totalSize, int bufferSize, byte[] buffer)
        {
            // Only content of type 1 is handled, and only while no earlier chunk has failed.
            if (type == 1 && requestException == null)
            {
                try
                {
                    streamer.Push(buffer);
                    writer.SetJsonContent(streamer.GetContent());
                }
                catch (System.Exception ex)
                {
                    requestException = ex;
                }
            }
        }

        /// <summary>
        /// A JsonResultWriter that, in sink mode, adds its own columns as elements close: either
        /// properties_&lt;name&gt;_value columns from name/value pairs, or dealId, companyId,
        /// propertyname and vid columns taken from elements around the repeat element.
        /// </summary>
        public sealed class PropertyJsonWriter : JsonResultWriter, IJsonListener, IRowListener
        {
            /// <summary>
            /// Read from a /dealId or /companyId element outside the repeat element and copied into
            /// the next row inside it.
            /// </summary>
            private string dealId;

            private string companyId;

            private bool useSink = false;

            private bool matchProperties = false;

            /// <summary>
            /// Last vid read outside the repeat element, written with each /selected row.
            /// </summary>
            private string vid = "";

            /// <summary>
            /// Column name built from the last properties/name element; the matching value element
            /// writes into it.
            /// </summary>
            private string propertyColumn = "";

            /// <summary>
            /// Each id is written into only one row; the flag is cleared again when a new id is
            /// read.
            /// </summary>
            private bool dealIdPushed = false;

            private bool companyIdPushed = false;

            public PropertyJsonWriter(CommandProperties properties) : base(properties)
            {
            }

            /// <summary>
            /// The sink handling runs first on the closing element's path and text, and
            /// base.EndElement is called afterwards whether or not sink mode is on.
            /// </summary>
            public new void EndElement(string name)
            {
                if (useSink)
                {
                    string path = currentPath.ToString();
                    if (matchProperties)
                    {
                        // Example: a name element with text "email" sets the column to
                        // "properties_email_value"; the next value element with non-empty text
                        // fills that column in the current row.
                        if (path.Equals("/json/contacts/properties/name") || path.Equals("/json/deals/properties/name"))
                        {
                            propertyColumn = "properties_" + currentText.ToString() + "_value";
                        }

                        if ((path.Equals("/json/contacts/properties/value") || path.Equals("/json/deals/properties/value")) && !Utils.IsNulls(propertyColumn))
                        {
                            string value = currentText.ToString();
                            if (!Utils.IsNulls(value))
                            {
                                SetColumnValue(currentRow, propertyColumn, value);
                            }
                        }
                    }
                    else
                    {
                        // Inside the repeat element, any pending deal and company ids are pushed
                        // into the current row once each.
                        if (inRepeatElement)
                        {
                            if (!dealIdPushed && !Utils.IsNulls(dealId))
                            {
                                SetColumnValue(currentRow, "dealId", dealId);
                                dealIdPushed = true;
                            }

                            if (!companyIdPushed && !Utils.IsNulls(companyId))
                            {
                                SetColumnValue(currentRow, "companyId", companyId);
                                companyIdPushed = true;
                            }
                        }

                        // Example: "/json/contacts/vid" leaves "contacts" and "/json/123/vid"
                        // leaves "123", so both set vid; "/json/vid" leaves an empty path, which
                        // also sets it.
                        if (!inRepeatElement && path.EndsWith("/vid"))
                        {
                            path = path.Replace("/vid", "");
                            path = path.Replace("/json/", "");
                            path = path.Replace("/json", "");
                            if (Utils.IsNulls(path) || StringUtils.AreEqual(path, "contacts") || Utils.IsNumeric(path))
                            {
                                vid = currentText.ToString();
                            }
                        }
                        else if (!inRepeatElement)
                        {
                            // A new id outside the repeat element clears its pushed flag so that
                            // the next row receives it.
                            if (path.EndsWith("/dealId"))
                            {
                                dealIdPushed = false;
                                dealId = currentText.ToString();
                            }

                            if (path.EndsWith("/companyId"))
                            {
                                companyIdPushed = false;
                                companyId = currentText.ToString();
                            }
                        }
                        else if (path.EndsWith("/selected"))
                        {
                            SetColumnValue(currentRow, "propertyname", GetPropertyName(path));
                            SetColumnValue(currentRow, "vid", vid);
                        }
                    }
                }

                base.EndElement(name);
            }

            /// <summary>
            /// Finds or assigns the column's position: a new column gets the next free position in
            /// columnIndexes, e.g. position 3 when three columns are known. The row grows to fit,
            /// e.g. size 2 becomes 4 for position 3. A cell already holding a ValueList gets the
            /// value appended, and any other cell is overwritten.
            /// </summary>
            private void SetColumnValue(ValueList row, string column, string value)
            {
                object index = columnIndexes.Get(column);
                int position;
                if (index == null)
                {
                    position = columnIndexes.Size();
                    columnIndexes.Put(column, position);
                }
                else
                {
                    position = (int)index;
                }

                if (position >= row.Size())
                {
                    row.SetSize(position + 1);
                }

                object existing = row.Get(position);
                if (existing is ValueList)
                {
                    ((ValueList)existing).Add(value);
                }
                else
                {
                    row.Set(value, position);
                }
            }

            /// <summary>
            /// Start is just past "/properties/" (12 characters) or 0; end is the index of
            /// "/versions" or Length - 1. Example: "/json/properties/email/versions" gives bounds
            /// 17 and 22, which are passed to StringUtils.Substring.
            /// </summary>
            private string GetPropertyName(string path)
            {
                int start = path.IndexOf("/properties/") >= 0 ? path.IndexOf("/properties/") + 12 : 0;
                int end = path.IndexOf("/versions") >= 0 ? path.IndexOf("/versions") : path.Length - 1;
                path = StringUtils.Substring(path, start, end);

                return path;
            }

            public void SetUseSink(bool value)
            {
                useSink = value;
            }

            public bool GetUseSink()
            {
                return useSink;
            }

            public void SetMatchProperties(bool value)
            {
                matchProperties = value;
            }
        }
    }
}

/*
 * Uploads one file to the HubSpot file manager as a multipart/form-data POST and reports the new
 * file id. The file comes either from fileLocation on disk or from encodedFileData, which requires
 * a fileName. overwrite and hidden become query flags, and the token input is sent as the Bearer
 * value. The first item of the response supplies FileId. Failures after the body is built are
 * reported as Success false with a Reason, and the request wrapper is released in finally.
 */
using System;

namespace dho210N
{
    internal class HubSpotUploadFileHandler : HubSpotRequestHandler, IO
    {
        public void ez(HubSpotOperationContext cmd)
        {
            LoadCall(cmd);
            SetCredentials();
            // The boundary is fixed, and the file bytes are not scanned for it. A file that
            // contains this exact sequence would split the body early.
            string boundary = "----WebKitFormBoundaryrMEjIeGw54BEZCXn";
            string fileLocation = cmd.GetInput("fileLocation");
            string encodedFileData = cmd.GetInput("encodedFileData");
            string fileName = cmd.GetInput("fileName");
            string portalId = cmd.GetInput("token");

            bool overwrite = ax.fM(cmd.GetInput("overwrite"), false);
            bool hidden = ax.fM(cmd.GetInput("hidden"), false);


            byte[] bytes;
            // When fileLocation is given, it takes precedence: encodedFileData is ignored, and
            // fileName is replaced by the name taken from the path.
            if (ax.LZ(fileLocation))
            {
                if (ax.LZ(encodedFileData))
                {
                    // Validation errors are thrown before any request is built, and they are not
                    // turned into a Success false row.
                    throw new VC("500",
                        "You should at least specify fileLocation or encodedFileData and fileName.");
                }

                if (ax.LZ(fileName))
                {
                    throw new VC("500", "You should specify fileName.");
                }

                // use byte data
                bytes = ax.dg(encodedFileData);
            }
            else
            {
                // use file
                fileName = new LocalFilePath(fileLocation).V();
                bytes = LocalFiles.J(cmd, fileLocation, 2);
            }


            o =
                "https://api.hubapi.com/filemanager/api/v2/files?";
            string queryString = "";
            // Both flags give overwrite=true&hidden=true. Only hidden gives hidden=true. Neither
            // leaves the URL ending in ?.
            if (overwrite)
            {
                queryString += "overwrite=true";
            }

            if (hidden)
            {
                if (!ax.LZ(queryString))
                {
                    queryString += "&";
                }

                queryString += "hidden=true";
            }


            wz resultWrapper = new wz(T);
            resultWrapper.Yj(o + queryString);
            resultWrapper.bY("multipart/form-data; boundary=" + boundary);
            resultWrapper.u("Bearer " + portalId);

            wP webRequestWrapper = new wP(resultWrapper);

            byte[] requestBody = CreateRequestBody(bytes, fileName, boundary);
            webRequestWrapper.X(requestBody);

            string success = "true";


            try
            {
                wH webclient = new wH();
                Fb responseMap = new Fb(cmd);
                responseMap.E(null, "/json/objects/", true);
                responseMap.L(webclient.n(webRequestWrapper, "POST"));
                JavaStyleList<HubSpotScriptItem> fileLines = responseMap.X();

                // FileId is read from the first item the response parser produced.
                cmd.SetOutput("FileId", fileLines.Get(0).GetValue("id"));
            }
            catch (Exception ex)
            {
                success = "false";
                cmd.SetOutput("Reason", ax.kc(ex));
            }
            finally
            {
                // The wrapper's Q call runs whether or not the upload failed, and it comes before
                // Success is written.
                webRequestWrapper.Q();
            }

            cmd.SetOutput("Success", success);
            cmd.PushItem();
        }


        public string fl()
        {
            return null;
        }

        /// <summary>
        /// Layout: --boundary, a Content-Disposition line naming the form field file and the quoted
        /// file name, an octet-stream content type, a blank line, the raw bytes, and then CRLF
        /// --boundary--. An IOException while writing is rethrown as VC with status 500.
        /// </summary>
        private byte[] CreateRequestBody(byte[] fileBytes, string fileName, string boundary)
        {
            string start = "--" + boundary + "\r\n";
            start = start + "Content-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\n";
            start += "Content-Type: application/octet-stream\r\n\r\n";
            string end = "\r\n--" + boundary + "--";
            ByteCollector dataByteOutput = new ByteCollector();

            try
            {
                dataByteOutput.Write(ax.kY(start));
                dataByteOutput.Write(fileBytes);
                dataByteOutput.Write(ax.kY(end));
            }
            catch (System.IO.IOException exe)
            {
                throw new VC("500", ax.kc(exe));
            }

            return dataByteOutput.ToArray();
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>
    /// Prepares the sign-in of a download request.
    /// </summary>
    internal static class DownloadSignIn
    {
        /// <summary>A user and password of the connection become basic sign-in for the download.</summary>
        public static void AddBasicAuthorization(IRequestContext context, ConnectionProperties request, ConnectionAdapter connection)
        {
            string user = request.GetValue("User");
            if (!string.IsNullOrEmpty(user))
            {
                string pair = user + ":" + (request.GetValue("Password") ?? "");
                request.SetValue("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(pair)));
            }
        }
    }
}

/*
 * Routes the "operationName" input, matched case-insensitively, to a specific operation object.
 * That object is run through aT with the shared requestSettings. Auth settings are applied once,
 * before any branch, so every routed operation sees them. An unknown or missing name matches no
 * branch, and nothing runs.
 */
namespace SharePointDataProvider {
    class OperationDispatcher : HandlerBase, IOperation {
        /// <summary>
        /// Returns null as the default prefix.
        /// </summary>
        public string GetDefaultPrefix() {
            string f = null;
            return f;
        }
        public void Execute(RequestContext f) {
            PrepareRequest(f);
            AuthSettingsProvider.ConfigureConnection(siteConnection, f, requestSettings);
            string ab = f.GetInputValue("operationName");
            if (StringHelper.EqualsIgnoreCase(ab, "GetOAuthAccessToken")) {
                // The client-credentials grant is used only when granttype is "CLIENT" and the
                // connection's authscheme is "SharePointOAuth". Any other combination uses the
                // refresh-token grant.
                if (StringHelper.EqualsIgnoreCase(requestSettings.GetValue("granttype"), "CLIENT") && StringHelper.EqualsIgnoreCase(siteConnection.GetConnectionProperty("authscheme"), "SharePointOAuth")) {
                    f.aT(new ClientCredentialsGrant(), requestSettings);
                }
                else {
                    f.aT(new RefreshTokenGrant(), requestSettings);
                }
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "GetOAuthAuthorizationURL")) {
                f.aT(new AuthorizationUrlOperation(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "RefreshOAuthAccessToken")) {
                // Forces the grant type to "REFRESH" in the shared settings before running the
                // refresh-token grant, whatever the caller supplied.
                requestSettings.SetValue("granttype", "REFRESH");
                f.aT(new RefreshTokenGrant(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "DownloadDocument")) {
                // Each of the remaining branches maps one name to one operation object, with no
                // extra setup.
                f.aT(new DownloadDocumentOperation(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "DownloadAttachment")) {
                f.aT(new DownloadAttachmentOperation(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "GetCurrentUser")) {
                f.aT(new CurrentUserOperation(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "CreateFolder")) {
                f.aT(new FolderCreator(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "UploadDocument")) {
                f.aT(new UploadDocumentOperation(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "DeleteDocument")) {
                f.aT(new DocumentDeleter(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "CheckInDocument")) {
                f.aT(new DocumentCheckIn(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "CheckOutDocument")) {
                f.aT(new DocumentCheckOut(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "CopyDocument")) {
                f.aT(new FileCopier(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "DiscardCheckOutDocument")) {
                f.aT(new DocumentUndoCheckOut(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "AddAttachment")) {
                f.aT(new AttachmentUploader(), requestSettings);
            }
            else if (StringHelper.EqualsIgnoreCase(ab, "DeleteAttachment")) {
                f.aT(new AttachmentDeleter(), requestSettings);
            }
        }
    }
}

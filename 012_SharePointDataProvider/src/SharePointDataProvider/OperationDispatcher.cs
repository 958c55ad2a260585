namespace SharePointDataProvider {
    class OperationDispatcher : HandlerBase, IOperation {
        public string GetDefaultPrefix() {
            string f = null;
            return f;
        }
        /// <summary>
        /// Sends a stored operation, by name, to its handler. An unknown name does nothing.
        /// </summary>
        public void Execute(RequestContext f) {
            d(f);
            AuthSettingsProvider.ConfigureConnection(ddt, f, ddm);
            string ab = f.mV("operationName");
            if (StringHelper.qM(ab, "GetOAuthAccessToken")) {
                // A client-credentials grant is used only when the grant type is CLIENT and the
                // auth scheme is SharePointOAuth; every other case uses the refresh-token grant.
                if (StringHelper.qM(ddm.mY("granttype"), "CLIENT") && StringHelper.qM(ddt.GetConnectionProperty("authscheme"), "SharePointOAuth")) {
                    f.aT(new ClientCredentialsGrant(), ddm);
                }
                else {
                    f.aT(new RefreshTokenGrant(), ddm);
                }
            }
            else if (StringHelper.qM(ab, "GetOAuthAuthorizationURL")) {
                f.aT(new AuthorizationUrlOperation(), ddm);
            }
            else if (StringHelper.qM(ab, "RefreshOAuthAccessToken")) {
                // Refreshing forces the grant type to REFRESH, whatever the caller passed.
                ddm.HU("granttype", "REFRESH");
                f.aT(new RefreshTokenGrant(), ddm);
            }
            else if (StringHelper.qM(ab, "DownloadDocument")) {
                f.aT(new DownloadDocumentOperation(), ddm);
            }
            else if (StringHelper.qM(ab, "DownloadAttachment")) {
                f.aT(new DownloadAttachmentOperation(), ddm);
            }
            else if (StringHelper.qM(ab, "GetCurrentUser")) {
                f.aT(new CurrentUserOperation(), ddm);
            }
            else if (StringHelper.qM(ab, "CreateFolder")) {
                f.aT(new FolderCreator(), ddm);
            }
            else if (StringHelper.qM(ab, "UploadDocument")) {
                f.aT(new UploadDocumentOperation(), ddm);
            }
            else if (StringHelper.qM(ab, "DeleteDocument")) {
                f.aT(new DocumentDeleter(), ddm);
            }
            else if (StringHelper.qM(ab, "CheckInDocument")) {
                f.aT(new DocumentCheckIn(), ddm);
            }
            else if (StringHelper.qM(ab, "CheckOutDocument")) {
                f.aT(new DocumentCheckOut(), ddm);
            }
            else if (StringHelper.qM(ab, "CopyDocument")) {
                f.aT(new FileCopier(), ddm);
            }
            else if (StringHelper.qM(ab, "DiscardCheckOutDocument")) {
                f.aT(new DocumentUndoCheckOut(), ddm);
            }
            else if (StringHelper.qM(ab, "AddAttachment")) {
                f.aT(new AttachmentUploader(), ddm);
            }
            else if (StringHelper.qM(ab, "DeleteAttachment")) {
                f.aT(new AttachmentDeleter(), ddm);
            }
        }
    }
}

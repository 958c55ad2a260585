/*
 * Deletes one file through the HubSpot file manager and reports the result as a single output
 * item. ez checks fileId and builds the full-delete request with a Bearer value from the token
 * input. Any exception from sending becomes Success false plus a Reason instead of being rethrown.
 */
namespace dho210N
{
    /// <summary>
    /// Resulthandler for HubSpot.DeleteFile operation.
    /// </summary>
    internal class HubSpotDeleteFileResultHandler : HubSpotRequestHandler, IO
    {
        public void ez(HubSpotOperationContext statement)
        {
            LoadCall(statement);
            SetCredentials();

            string fileId = statement.GetInput("fileId");
            if (ax.LZ(fileId))
            {
                throw new VC("500", "You should specify a fileId of a file to delete.");
            }

            string authToken = statement.GetInput("token");

            o = "https://api.hubapi.com/filemanager/api/v2/files/";

            // Send this as POST
            var q = new wz(T);
            q.Yj(o + fileId + "/full-delete");
            q.u("Bearer " + authToken);
            q.bY("application/json");

            var sreader = new wP(q);
            string success = "true";
            try
            {
                sreader.t("POST");
            }
            catch (System.Exception exc)
            {
                // Only the send call sits in the try, so a failure there is recorded as output and
                // the Success item below is still pushed.
                success = "false";
                statement.SetOutput("Reason", exc.kc());

            }
            finally
            {
                // Runs after both a successful and a failed send, before the outcome is written.
                sreader.Q();
            }

            statement.SetOutput("Success", success);
            statement.PushItem();
        }

        public string fl()
        {
            return null;
        }
    }
}

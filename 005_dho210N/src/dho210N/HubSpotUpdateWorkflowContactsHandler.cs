/*
 * Enrolls a contact, identified by email, in a workflow or removes it from one. If process passes
 * the ax.fc check against enroll, a POST is sent to the workflow's contact enrollment URL;
 * otherwise a DELETE is sent. A failure in the request is caught and reported as Success false
 * with a Reason, so one row is pushed either way once the request has been attempted.
 */
using System;

namespace dho210N
{
    internal class HubSpotUpdateWorkflowContactsHandler : HubSpotRequestHandler, IO, Om
    {
        public void ez(HubSpotOperationContext cmd)
        {
            LoadCall(cmd);

            SetCredentials();
            o = "https://api.hubapi.com/automation/v2/workflows/" + cmd.GetInput("workflowid") + "/enrollments/contacts/" +
                cmd.GetInput("email");


            string requestType;
            if (ax.fc(cmd.GetInput("process"), "enroll"))
            {
                requestType = "POST";
            }
            else
            {
                // Any process value that does not match enroll unenrolls the contact.
                requestType = "DELETE";
            }

            T.SetValue("requestType", requestType);
            T.SetValue("url",
                o);
            string success = "true";
            try
            {
                cmd.SendRequest(new HubSpotPlainRequestOperation(), T, this);
            }

            catch (Exception ex)
            {
                success = "false";
                cmd.SetOutput("Reason", ax.kc(ex));
            }

            cmd.SetOutput("Success", success);

            cmd.PushItem();
        }

        public void fv(HubSpotScriptItem objResponse)
        {
        }


        public string fl()
        {
            return null;
        }
    }
}

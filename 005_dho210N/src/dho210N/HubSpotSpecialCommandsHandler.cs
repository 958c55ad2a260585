/*
 * Routes the SpecialCommands procedure to a per-operation handler. ez loads the call and hands the
 * constraint types and operation name to this.a.q. It then compares operationName against a fixed
 * set of names with fc, and for the first match passes T to statement.Call with a new handler. A
 * name that matches none of them produces no call and no error.
 */
namespace dho210N
{
	/// <summary>
	/// A resultset handler for HubSpot.SpecialCommands procedure.
	/// </summary>
	internal class HubSpotSpecialCommandsHandler : HubSpotRequestHandler, IO
	{
        public string fl()
		{
			return null;
		}

        public void ez(HubSpotOperationContext statement)
        {
            LoadCall(statement);

            // HubSpot specific stuff follows here.
            var operationName = statement.GetInput("operationName");
            // This runs for every operation before dispatch, so it sees the name even when no
            // handler matches.
            this.a.q(statement.GetInput("constrainttypes"), operationName);

            //GetEcommerceTriggerURI
            if (operationName.fc("GetEcommerceTriggerURI"))
            {
                statement.Call(new HubSpotGetEcommerceTriggerURIResultHandler(), T);
            }
            else if (operationName.fc("SetEcommerceTriggerURI"))
            {
                statement.Call(new HubSpotSetEcommerceTriggerURIHandler(), T);
            }
            else if (operationName.fc("InsertEngagement"))
            {
                statement.Call(new HubSpotInsertEngagementHandler(), T);
            }
            else if (operationName.fc("ImportEcommercePages"))
            {
                statement.Call(new HubSpotImportEcommercePagesHandler(), T);
            }
            else if (operationName.fc("SendSyncMessages"))
            {
                statement.Call(new HubSpotSendSyncMessagesHandler(), T);
            }
            else if (operationName.fc("CheckObjectSyncStatus"))
            {
                statement.Call(new HubSpotCheckObjectSyncStatusHandler(), T);
            }
            else if (operationName.fc("UploadFile"))
            {
                // UploadFile makes a second this.a.q call, with mQ.B, depending on the ax.LZ check
                // of FileLocation in T, before its handler is called.
                if (!ax.LZ(T.GetValue("FileLocation")))
                {
                    this.a.q(mQ.B, operationName);
                }

                statement.Call(new HubSpotUploadFileHandler(), T);
            }
            else if (operationName.fc("GetTotalCountFromRecent"))
            {
                statement.Call(new HubSpotGetTotalCountFromRecentHandler(), T);
            }
            else if (operationName.fc("UpdateWorkflowContacts"))
            {
                statement.Call(new HubSpotUpdateWorkflowContactsHandler(), T);
            }
            else if (operationName.fc("DeleteFile"))
            {
                statement.Call(new HubSpotDeleteFileResultHandler(), T);
            }
        }
    }
}

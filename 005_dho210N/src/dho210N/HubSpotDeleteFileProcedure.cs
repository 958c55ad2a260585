/*
 * Deletes a HubSpot file by fileId through the gdpr-delete endpoint and reports Success from the
 * returned item.
 */
namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotDeleteFileProcedure : HubSpotCallHandler, IO, Om {
		public void ez(HubSpotOperationContext operation) {
			TakeCall(operation);
			this.O.SetValue("IsDeleteProcedure", "true");
			string fileId = operation.GetInput("fileId");
			// Without a fileId, no request is made.
			if (ax.LZ(fileId)) {
				throw new VC("500", "At least FileLocation or EncodedFileData and FileName, along with the Access level attribute are required when uploading a file.");
			}
			this.O.SetValue("url", "https://api.hubapi.com/files/v3/files/" + fileId + "/gdpr-delete");
			this.O.SetValue("requesttype", "DELETE");
			operation.SendRequest(new HubSpotHttpErrorIterator(), this.O, this);
		}

		public string fl() {
			return null;
		}

		public void fv(HubSpotScriptItem result) {
			ciw.SetOutput("Success", result.GetValue("Success"));
			ciw.PushItem();
		}
	}
}

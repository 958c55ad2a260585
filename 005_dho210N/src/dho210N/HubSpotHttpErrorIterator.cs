/*
 * Error handler for the HubSpot requests. Before deferring to the base class, it maps status 404
 * to NotFoundError, 204 after a post or delete to success, and a 401 with a credentials message to
 * VI.
 */
using System;

namespace dho210N {
	using EvdeFen.Sql;

	internal class HubSpotHttpErrorIterator : RequestObserver {
		private string sentRequestType;

		public HubSpotHttpErrorIterator() {
		}

		public HubSpotHttpErrorIterator(HubSpotOperationContext op) : base(op) {
		}

		public override FKs vz() {
			FQL errorHandler = new FQL(this.H, false);
			errorHandler.T.O(FH.B);
			errorHandler.vU();
			return errorHandler;
		}

		/// <summary>
		/// hh reads this stored method, so it must be set before an error arrives.
		/// </summary>
		public override void hB(string requestType) {
			sentRequestType = requestType;
			base.hB(requestType);
		}

		public override void hh(Exception error) {
			string exceptionMessage = "";
			if (error != null) {
				exceptionMessage = ax.kc(error);
			}
			bool authenticationProblem = ckc.d() == 401 && ax.US(exceptionMessage, "Authentication credentials not found. This API supports both API Key and OAuth 2.0 authentication and you can find more details at ", true);
			bool noContentSuccess = ckc.d() == 204 && (ax.fc(sentRequestType, "post") || ax.fc(sentRequestType, "delete"));
			// A 404 becomes NotFoundError, which callers turn into Success false instead of failing.
			if (ckc.d() == 404) {
				throw new NotFoundError(exceptionMessage);
			} else if (noContentSuccess) {
                this.H.GetOutputItem().SetValue("Success", "true");
				CallResults.M(this.H, 1);
			} else if (authenticationProblem) {
				throw new VI("401", "Invalid credentials");
			} else {
				base.hh(error);
			}
		}

        /// <summary>
        /// The base step runs only when the APIKey input is LZ.
        /// </summary>
        public override void hm() {
			string key = this.H.GetInput("APIKey");
			if (ax.LZ(key)) {
				base.hm();
			}
		}
    }
}

using EvdeFen.Sql;
using System;

using EvdeFen;

using System.Diagnostics.CodeAnalysis;

namespace DevOpsConnector {
	
	// Custom class as this class is common for FUNCTION both FUNCTION & SELECT
	// As for FUNCTION body error is tracked in FUNCTION class
	internal class PagedResponseHandler : ITypeRegistry {
		
		/// <summary>
		/// Set before a follow-up page is read. CreateReader clears it, so it holds for one reader
		/// only.
		/// </summary>
		private bool continuation = false;

		public override JsonReplyReader CreateReader() {
			var action = new RequestJsonReader(j);
			if (continuation) {
				action.naming.SetSeparator(']');
				action.naming.SetIndexArrays(false);
			} else {
				action.naming.SetSeparator('_');
			}
			continuation = false;

			return action;
		}
		public override void HandleHeader(string name, string value) {
			// Paging tokens come from either header and are passed to the page provider when one
			// is registered. A missing provider is ignored.
			if (StringUtil.yr(name, "x-ms-continuationtoken") || StringUtil.yr(name, "Link")) {
				IRecordSource provider = null;
				try {
					provider = (IRecordSource)j.Di("pageprovider");
				} catch (DataAccessException) {
					// continue
				}
				if (provider != null) {
					provider.Vl(value);
				}
			}
			base.HandleHeader(name, value);
		}

		public override void HandleError(Exception e) {
			// 404 is raised as a not-found error.
			if (SessionInfo.N() == 404) {
				throw new KeyNotFoundError("The resource you tried to access was not found");
			}
			// 203 from the service is reported as bad credentials.
			if (SessionInfo.N() == 203) {
				throw new DataAccessException("203", "Invalid Credentials");
			}
			// throw more meaningful error as with this response code the connection is tried to established again
			if (SessionInfo.N() == 502 || SessionInfo.N() == 504) {
				throw new DataAccessException(StringUtil.Tz(SessionInfo.N()), StringUtil.LD(e));
			}
			base.HandleError(e);
		}

		public override void HandleStatus(int code, String message) {
			// Only the first non-zero status is kept; later statuses do not overwrite it.
			if (cyz == null && code != 0) {
				cyz = new DataAccessException(code.ToString(), message);
			}
		}
		public void SetContinuation(bool value) { 
			continuation = value;
		}
	}
}

using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
    /// <summary>Okta sign-on: not rebuilt here, so it refuses.</summary>
    class OktaClient {
        public OktaClient(SqlConnectionBase connection) {
        }

        public string GetSamlResponse(ActionProperties props) {
            throw new EvdeFenException("501", "Okta single sign-on is not available.");
        }

        /// <summary>
        /// Returns the current time, so a cookie given this expiry is due at once.
        /// </summary>
        public DateTimeHelper GetCookieExpireDateTime() {
            return DateTimeHelper.Now();
        }
    }
}

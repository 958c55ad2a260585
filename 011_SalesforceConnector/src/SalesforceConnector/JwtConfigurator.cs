namespace SalesforceConnector
{
    /// <summary>
    /// The inputs of the OAuth JWT bearer sign-in, and the default callback address.
    /// </summary>
    internal static class JwtConfigurator
    {
        /// <summary>The callback address used when none is set.</summary>
        public static readonly string v = "http://localhost:33333";

        /// <summary>Copies the JWT settings (certificate, issuer, subject, audience) into the inputs.</summary>
        public static void Q(IAuditContext connection, DataRow2 inputs)
        {
            foreach (string name in new string[] { "OAuthJWTCert", "OAuthJWTCertType", "OAuthJWTCertPassword", "OAuthJWTCertSubject", "OAuthJWTIssuer", "OAuthJWTSubject", "OAuthJWTAudience", "OAuthJWTExpiration" })
            {
                if (StringUtil.IsNullOrEmpty(inputs.GetValue(name)) && !StringUtil.IsNullOrEmpty(connection.GetConnectionProperty(name)))
                {
                    inputs.SetValue(name, connection.GetConnectionProperty(name));
                }
            }
            inputs.SetValue("GrantType", "JWT");
        }
    }
}

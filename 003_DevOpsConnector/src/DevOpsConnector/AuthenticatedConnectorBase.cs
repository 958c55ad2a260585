namespace DevOpsConnector
{
   // The other half of AuthenticatedConnectorBase (AuthenticatedConnectorBase.generated.cs).
   internal abstract partial class AuthenticatedConnectorBase
   {
      /// <summary>
      /// The authentication scheme a connector runs with.
      /// </summary>
      public enum AuthTypeKind
      {
         Basic,
         OAuth1,
         OAuth2,
         /// <summary>The OAuth the connectors configure: OAuth 2.0.</summary>
         OAuth = OAuth2,
         Sso
      }
   }
}

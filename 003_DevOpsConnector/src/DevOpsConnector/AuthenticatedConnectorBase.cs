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
         OAuth,
         OAuth1,
         OAuth2,
         Sso
      }
   }
}

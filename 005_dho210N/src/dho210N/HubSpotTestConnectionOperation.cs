namespace dho210N {
  /// <summary>The connection test (registered in HubSpotMappings as MELMETRO.HUBSPOTADOOPS.TESTCONNECTION): the handler HubSpotTestConnectionHandler under the name the operation table gives it.</summary>
  internal class HubSpotTestConnectionOperation : HubSpotTestConnectionHandler {
  }
}

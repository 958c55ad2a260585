namespace dho210N {
  /// <summary>The CRM v3 connection test (registered in HubSpotMappings as MELMETRO.HUBSPOTV3ADOOPS.TESTCONNECTION): the handler HubSpotV3TestConnectionHandler under the name the operation table gives it.</summary>
  internal class HubSpotV3TestConnectionOperation : HubSpotV3TestConnectionHandler {
  }
}

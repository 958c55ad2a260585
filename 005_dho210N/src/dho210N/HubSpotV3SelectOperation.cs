namespace dho210N {
  /// <summary>The CRM v3 SELECT operation (registered in HubSpotMappings as MELMETRO.HUBSPOTV3ADOOPS.SELECT): the handler HubSpotV3SelectHandler under the name the operation table gives it.</summary>
  internal class HubSpotV3SelectOperation : HubSpotV3SelectHandler {
  }
}

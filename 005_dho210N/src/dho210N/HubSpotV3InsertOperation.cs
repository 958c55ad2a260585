namespace dho210N {
  /// <summary>The CRM v3 INSERT operation (registered in HubSpotMappings as MELMETRO.HUBSPOTV3ADOOPS.INSERT): the handler HubSpotV3InsertHandler under the name the operation table gives it.</summary>
  internal class HubSpotV3InsertOperation : HubSpotV3InsertHandler {
  }
}

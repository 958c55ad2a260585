namespace dho210N {
  /// <summary>The CRM v3 UPDATE operation (registered in HubSpotMappings as MELMETRO.HUBSPOTV3ADOOPS.UPDATE): the handler HubSpotV3UpdateHandler under the name the operation table gives it.</summary>
  internal class HubSpotV3UpdateOperation : HubSpotV3UpdateHandler {
  }
}

namespace dho210N {
  /// <summary>The CRM v3 column lister (registered in HubSpotMappings as MELMETRO.HUBSPOTV3ADOOPS.LISTCOLUMNS): the handler HubSpotV3ListColumnsHandler under the name the operation table gives it.</summary>
  internal class HubSpotV3ListColumnsOperation : HubSpotV3ListColumnsHandler {
  }
}

namespace dho210N {
  /// <summary>The CRM v3 table lister (registered in HubSpotMappings as MELMETRO.HUBSPOTV3ADOOPS.LISTTABLES): the handler HubSpotV3ListTablesHandler under the name the operation table gives it.</summary>
  internal class HubSpotV3ListTablesOperation : HubSpotV3ListTablesHandler {
  }
}

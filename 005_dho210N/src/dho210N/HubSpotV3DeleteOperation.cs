namespace dho210N {
  /// <summary>The CRM v3 DELETE operation (registered in HubSpotMappings as MELMETRO.HUBSPOTV3ADOOPS.DELETE): the handler HubSpotTableIterator under the name the operation table gives it.</summary>
  internal class HubSpotV3DeleteOperation : HubSpotTableIterator {
  }
}

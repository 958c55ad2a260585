namespace dho210N {
  /// <summary>The table lister (registered in HubSpotMappings as MELMETRO.HUBSPOTADOOPS.LISTTABLES): the handler HubSpotListTablesHandler under the name the operation table gives it.</summary>
  internal class HubSpotListTablesOperation : HubSpotListTablesHandler {
  }
}

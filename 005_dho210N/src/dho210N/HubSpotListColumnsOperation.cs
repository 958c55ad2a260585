namespace dho210N {
  /// <summary>The column lister (registered in HubSpotMappings as MELMETRO.HUBSPOTADOOPS.LISTCOLUMNS): the handler FzH under the name the operation table gives it.</summary>
  internal class HubSpotListColumnsOperation : FzH {
  }
}

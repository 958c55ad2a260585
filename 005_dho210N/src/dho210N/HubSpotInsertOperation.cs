namespace dho210N {
  /// <summary>The INSERT operation (registered in HubSpotMappings as MELMETRO.HUBSPOTADOOPS.INSERT): the handler HubSpotInsertHandler under the name the operation table gives it.</summary>
  internal class HubSpotInsertOperation : HubSpotInsertHandler {
  }
}

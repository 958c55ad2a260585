namespace dho210N {
  /// <summary>The DELETE operation (registered in HubSpotMappings as MELMETRO.HUBSPOTADOOPS.DELETE): the handler HubSpotDeleteOperationResultHandler under the name the operation table gives it.</summary>
  internal class HubSpotDeleteOperation : HubSpotDeleteOperationResultHandler {
  }
}

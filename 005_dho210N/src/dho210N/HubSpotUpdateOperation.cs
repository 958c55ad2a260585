namespace dho210N {
  /// <summary>The UPDATE operation (registered in HubSpotMappings as MELMETRO.HUBSPOTADOOPS.UPDATE): the handler HubSpotUpdateHandler under the name the operation table gives it.</summary>
  internal class HubSpotUpdateOperation : HubSpotUpdateHandler {
  }
}

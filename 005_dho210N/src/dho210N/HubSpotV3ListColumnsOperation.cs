namespace dho210N {
  /// <summary>The CRM v3 column lister (registered in HubSpotMappings as MELMETRO.HUBSPOTV3ADOOPS.LISTCOLUMNS): the handler LtK under the name the operation table gives it.</summary>
  internal class HubSpotV3ListColumnsOperation : LtK {
  }
}

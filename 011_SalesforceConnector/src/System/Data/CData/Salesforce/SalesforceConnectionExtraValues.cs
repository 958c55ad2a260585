namespace System.Data.CData.Salesforce
{
  /// <summary>
  /// The licence provider LicenseManager consults for SalesforceConnection. No licence engine
  /// ships with this code base, so it grants no licence.
  /// </summary>
  internal sealed class SalesforceConnectionExtraValues : ComponentModel.LicenseProvider
  {
    public override ComponentModel.License GetLicense(ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      return null;
    }
  }
}

namespace rds210v {
  /// <summary>
  /// Licence details as ProviderInfo.GetLicenseDetails reports them.
  /// </summary>
  internal class Nek {
  }
}

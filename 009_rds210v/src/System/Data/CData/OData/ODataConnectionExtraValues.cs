/*
 * A license provider that returns null for a null context and, at runtime, wraps a saved license
 * key in a PNh and stores the key on the ODataConnection instance. When no saved key is found, it
 * asks PNO.t for a key, saves it in the context and returns a PNh built from null.
 */
namespace System.Data.CData.OData
{
  internal sealed class ODataConnectionExtraValues : ComponentModel.LicenseProvider
  {
    public override ComponentModel.License GetLicense(ComponentModel.LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      int bufferLength = 0;
      rds210v.PNh license = null;
      if (null == context)
        return null;

      if (context.UsageMode == ComponentModel.LicenseUsageMode.Runtime)
      {
        string savedLicenseKey = null;
        // Any exception from reading the saved key is swallowed, so a throwing context is handled
        // like one with no key.
        try { savedLicenseKey = context.GetSavedLicenseKey(type, null); } catch (Exception) { }
        if (savedLicenseKey != null)
        {
          // A trailing NUL character is appended before the key is turned into bytes with the
          // platform default encoding.
          license = new rds210v.PNh((System.Text.Encoding.Default.GetBytes((savedLicenseKey + '\0'))));
          // The instance must be an ODataConnection, because the cast throws for any other type.
          ODataConnection connection = (ODataConnection)instance;
          connection.RuntimeLicense = savedLicenseKey;
        }
        if (license != null)
          return license;
      }

      if (license == null)
      {
        string key = null;
        try { key = rds210v.PNO.t(1, type, ref bufferLength); } catch (Exception) { }
        if (key != null)
          context.SetSavedLicenseKey(type, key);
      }

      // This is reached with or without a key from PNO.t.
      return new rds210v.PNh(null);
    }
  }
}

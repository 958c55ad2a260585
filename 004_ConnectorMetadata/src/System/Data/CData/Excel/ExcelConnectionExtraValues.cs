using System;
using System.Text;
using System.ComponentModel;
using ConnectorMetadata;

namespace System.Data.CData.Excel
{
    /// <summary>
    /// Helper object for LicenseManager addition
    /// </summary>
    internal sealed class ExcelConnectionExtraValues : LicenseProvider
    {        
        /// <summary>
        /// Verifies the license associated with the instance
        /// </summary>
        /// <param name="context">LicenseContext in which the stream will be checked against</param>
        /// <param name="type">Type of the provided license stream</param>
        /// <param name="instance">Instance in which the stream will be verified for</param>
        /// <param name="allowExceptions">Allow exceptions to be thrown</param>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // Passed by reference to the key generator, which may change it; it is not read
            // afterwards.
            int licenseCounter = 0;
            ExcelLicense license = null;
            //if the context is null then no license is returned
            if (null != context) {
      
                //The saved license key is only used at runtime
                if ((context.UsageMode == LicenseUsageMode.Runtime))
                {
                        //First, determine if the license key was already set
                        string key = null;
                        // A failed lookup is treated like no saved key, so a context that cannot
                        // read keys falls through to key generation.
                        try { key = context.GetSavedLicenseKey(type, null); } catch { }
                        // The key is encoded with the system default code page plus a trailing
                        // null byte, e.g. "AB" becomes three bytes.
                        if(key != null)
                        {
                            //The user set the license key manually let's create the license based on that
                            license = new ExcelLicense(Encoding.Default.GetBytes(key + "\0"));
                            //Set the license in the connection
                            ExcelConnection con = (ExcelConnection)instance;
                            // Here instance must be an ExcelConnection, since the cast throws
                            // otherwise; the connection keeps the raw key text.
                            con.RuntimeLicense = key;
                        }
                        if(license != null)
                            return license; //we created a license already
                }
                //We failed to discover one from the key, let's try to generate it
                if(license == null)
                {
                    //License may not exist, so check if we can generate one for this connection
                    string generateKey = null;
                    // Any exception from generation leaves generateKey null, so nothing is saved.
                    try { generateKey = LicenseKeyGenerator.K(1, type, ref licenseCounter); } catch {}
                    // Saving the key does not change the return value; this call still returns an
                    // empty license.
                    if (generateKey != null)
                    {
                        //Let's set the generated key into the license
                        context.SetSavedLicenseKey(type, generateKey);
                    }
                 }
                //No license was created from a saved key, return an empty one to the connection
                return new ExcelLicense(null);
            }
            // Null is returned only when there is no context, and it is never an exception,
            // whatever allowExceptions says.
            return null;
        }
    }

    /// <summary>
    /// Type editor to easily choose a licensing bundle
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AboutExcelConnectionTypeEditor : TypeEditorBase
    {
        /// <summary>
        /// Editing is handed entirely to J, and its result is returned unchanged.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object retVal = J(0, context, provider, value);
            return retVal;
        }
    }
}

/*
 * Supplies saved license keys at run time by loading a table that maps assembly-qualified type
 * names to keys. The first GetSavedLicenseKey call looks for that table. It tries a license file
 * named in the AppDomain setup, or else a ".licenses" resource embedded in the entry assembly or
 * in the first loaded assembly that has one. The result is cached in Licenses and reused for every
 * later call. A table is accepted only when the name stored inside it matches the upper-cased file
 * name of its source.
 */
namespace SharePointConnector
{
public sealed class RuntimeLicenseContext : System.ComponentModel.LicenseContext
{
    internal System.Collections.Hashtable Licenses;

    public override System.String GetSavedLicenseKey(System.Type type, System.Reflection.Assembly resourceAssembly)
    {
        // Loading happens once: after the first call Licenses is never null, even if nothing was
        // found.
        if (Licenses == null)
        {
            // look up the license file
            System.Uri licenseUri                      = null;
            // Without an explicit resource assembly, the license file configured for the AppDomain
            // is resolved against the application base.
            if (resourceAssembly == (System.Reflection.Assembly) null)
            {
                System.String licenseFile = System.AppDomain.CurrentDomain.SetupInformation.LicenseFile;
                // SECREVIEW : Needed for accessing appbase. 
                //
                System.Security.Permissions.FileIOPermission permission = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted);
                // The assert is reverted in the finally block, so elevated file access covers only
                // the ApplicationBase read.
                permission.Assert();
                System.String applicationBase;
                try
                {
                    applicationBase = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                }
                finally
                {
                	System.Security.CodeAccessPermission.RevertAssert();
                }
                if (licenseFile != null && applicationBase != null)
                {
                    // A relative license file name is combined with the base, e.g. a base of
                    // ".../bin/" and "app.exe.licenses" gives ".../bin/app.exe.licenses".
                    licenseUri = new System.Uri(new System.Uri(applicationBase), licenseFile);
                }
            }
            // Embedded resources are searched only when no license file URI was built and no
            // resource assembly was passed in.
            if ((licenseUri == (System.Uri) null) && (resourceAssembly == (System.Reflection.Assembly) null))
            {
                resourceAssembly = System.Reflection.Assembly.GetEntryAssembly();
                if (resourceAssembly == (System.Reflection.Assembly) null)
                {
                    System.Reflection.Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
                    for (System.Int32 i = 0; i < assemblies.Length; i++)
                    {
                        System.Reflection.Assembly assembly = assemblies[i];
                        // Dynamic assemblies are skipped because their code base cannot be turned
                        // into a file name.
                        if (assembly is System.Reflection.Emit.AssemblyBuilder)
                        {
                            continue;
                        }
                        System.String fileName = new System.Uri(assembly.EscapedCodeBase, true).LocalPath;
                        // For an assembly at ".../bin/Tool.exe" this yields "Tool.exe", so the
                        // resource looked for is "Tool.exe.licenses" and the expected key is
                        // "TOOL.EXE".
                        fileName = new System.IO.FileInfo(fileName).Name;          
                        System.IO.Stream stream = assembly.GetManifestResourceStream(fileName + ".licenses");
                        if (stream == null)
                        {
                            // An exact-name miss falls back to a case-insensitive search over the
                            // manifest resource names.
                            stream = FindResource(assembly, fileName + ".licenses");
                        }
                        if (stream != null)
                        {
                            LoadLicenses(stream, fileName.ToUpper(System.Globalization.CultureInfo.InvariantCulture), this);
                            // Only the first assembly with such a resource is used, whether or not
                            // its table matched the key.
                            break;
                        }
                    }
                }
                else
                {
                    System.String fileName = new System.Uri(resourceAssembly.EscapedCodeBase, true).LocalPath;
                    fileName = new System.IO.FileInfo(fileName).Name; 
                    System.String resourceName = fileName + ".licenses";
                    System.IO.Stream stream = resourceAssembly.GetManifestResourceStream(resourceName);
                    // Same exact-then-case-insensitive lookup as FindResource, done inline for the
                    // entry assembly.
                    if (stream == null)
                    {
                        System.String foundName = null;
                        System.Globalization.CompareInfo compareInfo = System.Globalization.CultureInfo.InvariantCulture.CompareInfo;
                        System.String[] resourceNames = resourceAssembly.GetManifestResourceNames();
                        System.Int32 index = 0;
                        while (index < resourceNames.Length)
                        {
                            System.String candidate = resourceNames[index];
                            if (compareInfo.Compare(candidate, resourceName, System.Globalization.CompareOptions.IgnoreCase) == 0)
                            {
                                foundName = candidate;
                                break;
                            }
                            index++;
                        }
                        if (foundName != null)
                        {
                           stream = resourceAssembly.GetManifestResourceStream(foundName);
                        }
                    }
                    if (stream != null)
                    {
                        LoadLicenses(stream, fileName.ToUpper(System.Globalization.CultureInfo.InvariantCulture), this);
                    }
                }
            }
            // The file URI is used only when no table has been loaded from a resource.
            if ((licenseUri != (System.Uri) null) && (Licenses == null))
            {
                System.IO.Stream stream = UriToStream(licenseUri);
                if (stream != null)
                {
                    System.String[] segments = licenseUri.Segments;
                    System.String lastSegment = segments[segments.Length - 1]; 
                    // The key drops the last extension of the file name, e.g. "app.exe.licenses"
                    // gives "APP.EXE", matching the key used for resources.
                    System.String baseName = lastSegment.Substring(0, lastSegment.LastIndexOf("."));
                    LoadLicenses(stream, baseName.ToUpper(System.Globalization.CultureInfo.InvariantCulture), this);
                }
            }
            if (Licenses == null)
            {
                // An empty table stops later calls from searching again; every lookup then returns
                // null.
                Licenses = new System.Collections.Hashtable();
            }
        }
        // Hashtable returns null for a missing key, so an unlisted type gets a null license key.
        System.String key = ((System.String) (Licenses[type.AssemblyQualifiedName]));
        return key;
    }

    /// <summary>
    /// Returns the exact-case resource if a case-insensitive match exists, otherwise tries the name
    /// as given.
    /// </summary>
    private System.IO.Stream FindResource(System.Reflection.Assembly assembly, System.String name)
    {
        System.Globalization.CompareInfo compareInfo = System.Globalization.CultureInfo.InvariantCulture.CompareInfo;
        
        System.String[] resourceNames = assembly.GetManifestResourceNames();
        for (System.Int32 j = 0; j < resourceNames.Length; j++)
        {
            System.String candidate = resourceNames[j];
            if (compareInfo.Compare(candidate, name, System.Globalization.CompareOptions.IgnoreCase) == 0)
            {
                name = candidate;
                break;
            }
        }
        System.IO.Stream stream = assembly.GetManifestResourceStream(name);
        return stream;
    }

    /// <summary>
    /// The stream must hold a serialized object array whose first element is a string equal to
    /// cryptoKey and whose second element is the Hashtable of keys; any other shape leaves Licenses
    /// untouched.
    /// </summary>
    internal void LoadLicenses(System.IO.Stream stream, System.String cryptoKey, RuntimeLicenseContext context)
    {
        System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

        // PermitOnly limits the deserialization to the serialization formatter permission, and the
        // Assert grants that permission; both are reverted in the finally block.
        new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter).PermitOnly();
        new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter).Assert();
        System.Object result;
        try
        {
            result = formatter.Deserialize(stream);
        }
        finally
        {
        	System.Security.CodeAccessPermission.RevertAssert();
        	System.Security.CodeAccessPermission.RevertPermitOnly();
        }
        System.Object[] values = null;
        if (result is System.Object[])
        {
            values = ((System.Object[]) (result));
            if (values[0] is System.String)
            {
                // A null cryptoKey or a different stored name causes the table to be ignored, e.g.
                // a stored "TOOL.EXE" against a key of "APP.EXE".
                if ((cryptoKey != null) && cryptoKey.Equals(((System.String) (values[0]))))
                {
                    context.Licenses = ((System.Collections.Hashtable) (values[1]));
                }
            }
        }
    }

    /// <summary>
    /// Opens the URI with WebClient under an unrestricted permission assert and returns null if
    /// opening throws.
    /// </summary>
    private static System.IO.Stream UriToStream(System.Uri uri)
    {
        System.IO.Stream stream = null;
        System.Security.PermissionSet permissions      = new System.Security.PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);
        permissions.Assert();
        try
        {
            try
            {
                stream = new System.Net.WebClient().OpenRead(uri.ToString()); 
            }
            catch (System.Exception)
            {
            }
        }
        finally
        {
        	System.Security.CodeAccessPermission.RevertAssert();
        }
        System.IO.Stream result = stream;
        return result;
    }
}
}

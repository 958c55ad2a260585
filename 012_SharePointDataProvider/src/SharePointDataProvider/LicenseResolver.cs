/*
 * Finds the saved license key for a licensed component type by loading a serialized license table
 * once and caching it in Licenses. GetSavedLicenseKey looks for the table in one of two places: a
 * ".licenses" manifest resource in an assembly, or the app domain's configured license file, which
 * OpenLicenseStream reads. LoadLicenses deserializes each candidate and keeps it only when its
 * embedded name matches the expected one. After the first call Licenses is never null, so later
 * calls only do the table lookup.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;
using System.Reflection;



namespace SharePointDataProvider {
    sealed class LicenseResolver : LicenseContext {
        /// <summary>
        /// Null until the first lookup; set by LoadLicenses on a name match, otherwise by the
        /// empty-table fallback in GetSavedLicenseKey.
        /// </summary>
        internal Hashtable Licenses;

        public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) {
            if (Licenses == null) {
                Uri licenseUri = null;
                if (resourceAssembly == null) {
                    string licenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
                    string applicationBase;
                    // ApplicationBase is read under an unrestricted file assertion, and the
                    // finally block reverts the assertion even if the read throws.
                    FileIOPermission iop = new FileIOPermission(PermissionState.Unrestricted);
                    iop.Assert();
                    try {
                        applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                    }
                    finally {
                        CodeAccessPermission.RevertAssert();
                    }
                    if (licenseFile != null && applicationBase != null)
                        licenseUri = new Uri(new Uri(applicationBase), licenseFile);
                }
                // The assembly search runs only when no assembly was given and no license-file URI
                // was built; a caller-supplied assembly skips the URI entirely.
                if (licenseUri == null && resourceAssembly == null) {
                    resourceAssembly = Assembly.GetEntryAssembly();
                    if (resourceAssembly == null) {
                        Assembly[] cac = AppDomain.CurrentDomain.GetAssemblies();
                        foreach (var item in cac) {
                            // Dynamic assemblies have no code base from which to derive a resource
                            // name.
                            if (item is System.Reflection.Emit.AssemblyBuilder) continue;
                            // For "C:\App\Tool.exe" the resource looked up is "Tool.exe.licenses"
                            // and the expected table name is "TOOL.EXE".
                            string codeBase = new Uri(item.EscapedCodeBase, true).LocalPath;
                            codeBase = new FileInfo(codeBase).Name;
                            Stream stream = item.GetManifestResourceStream(codeBase + ".licenses");
                            if (stream == null) {
                                stream = GetResourceStream(item, codeBase + ".licenses");
                            }
                            if (stream != null) {
                                LoadLicenses(stream, codeBase.ToUpper(CultureInfo.InvariantCulture), this);

                                // The loop stops at the first assembly that has the resource,
                                // whether or not LoadLicenses accepted its table.
                                break; // ok, we found it!
                            }
                        }
                    }
                    else {
                        string codeBase = new Uri(resourceAssembly.EscapedCodeBase, true).LocalPath;
                        codeBase = new FileInfo(codeBase).Name;
                        string resourceName = codeBase + ".licenses";
                        Stream resourceStream = resourceAssembly.GetManifestResourceStream(resourceName);
                        if (resourceStream == null) {
                            // Falls back to a case-insensitive match under the invariant culture
                            // when the exact resource name is absent.
                            string foundResource = null;
                            CompareInfo compareInfo = CultureInfo.InvariantCulture.CompareInfo;
                            foreach (string resName in resourceAssembly.GetManifestResourceNames()) {
                                if (compareInfo.Compare(resName, resourceName, CompareOptions.IgnoreCase) == 0) {
                                    foundResource = resName;
                                    break;
                                }
                            }

                            if (foundResource != null) {
                                resourceStream = resourceAssembly.GetManifestResourceStream(foundResource);
                            }
                        }
                        if (resourceStream != null) {
                            LoadLicenses(resourceStream, codeBase.ToUpper(CultureInfo.InvariantCulture), this);
                        }
                    }
                }
                // The license-file URI is tried only if no table has been loaded yet.
                if (licenseUri != null && Licenses == null) {
                    Stream resourceStream = OpenLicenseStream(licenseUri);
                    if (resourceStream != null) {
                        string[] segments = licenseUri.Segments;
                        string fileName = segments[segments.Length - 1];
                        // "App.exe.licenses" loses its last extension, becoming "App.exe" and then
                        // "APP.EXE".
                        string name = fileName.Substring(0, fileName.LastIndexOf("."));
                        LoadLicenses(resourceStream, name.ToUpper(CultureInfo.InvariantCulture), this);
                    }
                }
                // An empty table caches the "no licenses" result, so the search is not repeated
                // and the lookup below returns null.
                if (Licenses == null) {
                    Licenses = new Hashtable();
                }
            }
            return (string)Licenses[type.AssemblyQualifiedName];
        }

        /// <summary>
        /// If no name matches case-insensitively, the original name is requested as given.
        /// </summary>
        Stream GetResourceStream(Assembly assembly, string resName) {
            CompareInfo info = CultureInfo.InvariantCulture.CompareInfo;
            foreach (string str in assembly.GetManifestResourceNames()) {
                if (info.Compare(str, resName, CompareOptions.IgnoreCase) == 0) {
                    resName = str;
                    break;
                }
            }
            return assembly.GetManifestResourceStream(resName);
        }

        internal void LoadLicenses(Stream resourceStream, string resName, LicenseResolver cachedLicenseContext) {
            IFormatter formatter = new BinaryFormatter();
            // PermitOnly followed by Assert narrows the permissions in effect during Deserialize
            // to the serialization formatter permission; both are reverted in the finally block.
            new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
            new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).Assert();
            object deserializedObj;
            try {
                deserializedObj = formatter.Deserialize(resourceStream);
            }
            finally {
                CodeAccessPermission.RevertAssert();
                CodeAccessPermission.RevertPermitOnly();
            }
            // The expected payload is an object array holding a name string at index 0 and a
            // Hashtable at index 1. The table is accepted only when that name equals resName
            // exactly, including case.
            if (deserializedObj is object[]) {
                object[] licenseData = (object[])deserializedObj;
                if (licenseData[0] is string && resName != null && resName.Equals((string)licenseData[0])) {
                    cachedLicenseContext.Licenses = (Hashtable)licenseData[1];
                }
            }
        }

        /// <summary>
        /// Reads the URI with WebClient under an asserted unrestricted permission set; any failure
        /// is swallowed and yields null.
        /// </summary>
        static Stream OpenLicenseStream(Uri uri) {
            Stream stream = null;
            PermissionSet ps = new PermissionSet(PermissionState.Unrestricted);
            ps.Assert();
            try {
                try {
                    WebClient wc = new WebClient();
                    stream = wc.OpenRead(uri.ToString());
                }
                catch (Exception){}
            }
            finally {
                CodeAccessPermission.RevertAssert();
            }
            return stream;
        }
    }
}

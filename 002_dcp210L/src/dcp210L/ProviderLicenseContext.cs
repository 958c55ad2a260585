/*
 * Supplies saved license keys for licensed types by loading a serialized table from a .licenses
 * resource or file the first time any key is asked for. When no resource assembly is passed,
 * sources are tried in order: the AppDomain license file, then a resource named after the entry
 * assembly, or after the first loaded assembly that has one. LoadLicenses accepts data only when
 * its first element equals the upper-cased file name, and the Hashtable it yields stays cached in
 * licenseKeys for later lookups. LicenseBinder limits deserialization to a short list of core
 * types.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;

namespace dcp210L {
  internal sealed class ProviderLicenseContext : LicenseContext {
    /// <summary>
    /// Null until the first lookup; afterwards a Hashtable from assembly-qualified type names to
    /// key strings. Once set, even to an empty table after nothing loaded, it is never reloaded.
    /// </summary>
    internal Hashtable licenseKeys;

    public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) {
      if (licenseKeys == null) {
        Uri licenseFile = null;
        if (resourceAssembly == null) {
          // The configured license file name may be relative; it is resolved against
          // ApplicationBase. For example, a base folder plus "App.exe.licenses" gives a URI ending
          // in that name.
          string rawFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
          string applicationBase;
          FileIOPermission permission = new FileIOPermission(PermissionState.Unrestricted);
          // The file permission is asserted only around reading ApplicationBase and revoked in the
          // finally block, so the elevation does not reach the rest of the method.
          permission.Assert();
          try {
            applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
          } finally {
            CodeAccessPermission.RevertAssert();
          }
          if (rawFile != null && applicationBase != null) {
            licenseFile = new Uri(new Uri(applicationBase), rawFile);
          }
        }

        // Runs only when no license file was found and no assembly was passed. A non-null
        // resourceAssembly skips this branch and the file branch, so that call gets an empty
        // table.
        if (licenseFile == null && resourceAssembly == null) {
          resourceAssembly = Assembly.GetEntryAssembly();
          if (resourceAssembly == null) {
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies()) {
              // Dynamic assemblies are skipped because the lines below derive a resource name from
              // the assembly's code-base file.
              if (asm is AssemblyBuilder)
                continue;
              // The resource name and key come from the file name: "Lib.dll" gives resource
              // "Lib.dll.licenses" and key "LIB.DLL". The first assembly with such a resource
              // wins.
              string fileName = new Uri(asm.EscapedCodeBase, true).LocalPath;
              fileName = new FileInfo(fileName).Name;
              Stream stream = asm.GetManifestResourceStream(fileName + ".licenses");
              if (stream == null)
                stream = FindResource(asm, fileName + ".licenses");
              if (stream != null) {
                LoadLicenses(stream, fileName.ToUpper(CultureInfo.InvariantCulture), this);
                break;
              }
            }
          } else {
            string fileName = new Uri(resourceAssembly.EscapedCodeBase, true).LocalPath;
            fileName = new FileInfo(fileName).Name;
            string resourceName = fileName + ".licenses";
            Stream stream = resourceAssembly.GetManifestResourceStream(resourceName);
            // Same case-insensitive fallback as FindResource, done inline for the entry assembly.
            if (stream == null) {
              string match = null;
              CompareInfo comparer = CultureInfo.InvariantCulture.CompareInfo;
              foreach (string name in resourceAssembly.GetManifestResourceNames()) {
                if (comparer.Compare(name, resourceName, CompareOptions.IgnoreCase) == 0) {
                  match = name;
                  break;
                }
              }
              if (match != null)
                stream = resourceAssembly.GetManifestResourceStream(match);
            }
            if (stream != null) {
              LoadLicenses(stream, fileName.ToUpper(CultureInfo.InvariantCulture), this);
            }
          }
        }

        // Reached with a license file only when the assembly branch was skipped, so a key table is
        // still missing here.
        if (licenseFile != null && licenseKeys == null) {
          Stream stream = OpenLicenseFile(licenseFile);
          if (stream != null) {
            string[] segments = licenseFile.Segments;
            string lastSegment = segments[segments.Length - 1];
            // The key is the last URI segment without its final extension: "App.exe.licenses"
            // becomes "App.exe", then "APP.EXE".
            string key = lastSegment.Substring(0, lastSegment.LastIndexOf("."));
            LoadLicenses(stream, key.ToUpper(CultureInfo.InvariantCulture), this);
          }
        }

        if (licenseKeys == null) {
          licenseKeys = new Hashtable();
        }
      }
      // A type with no saved key yields null, because the Hashtable indexer returns null for a
      // missing key.
      return (string)licenseKeys[type.AssemblyQualifiedName];
    }

    private Stream FindResource(Assembly assembly, string resourceName) {
      CompareInfo comparer = CultureInfo.InvariantCulture.CompareInfo;
      foreach (string name in assembly.GetManifestResourceNames()) {
        if (comparer.Compare(name, resourceName, CompareOptions.IgnoreCase) == 0) {
          resourceName = name;
          break;
        }
      }
      // If no name matches, the original name is tried again, which returns null for a missing
      // resource.
      return assembly.GetManifestResourceStream(resourceName);
    }

    internal void LoadLicenses(Stream stream, string cryptoKey, ProviderLicenseContext context) {
      BinaryFormatter formatter = new BinaryFormatter();
      formatter.Binder = new LicenseBinder();
      // PermitOnly and Assert narrow the code's rights to serialization while Deserialize runs;
      // the finally block reverts both.
      new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
      new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).Assert();
      object data;
      try {
        data = formatter.Deserialize(stream);
      } finally {
        CodeAccessPermission.RevertAssert();
        CodeAccessPermission.RevertPermitOnly();
      }
      // Keys are taken only from an object array whose first element is a string equal to
      // cryptoKey; any other data leaves licenseKeys unchanged.
      if (data is object[]) {
        object[] values = (object[])data;
        if (values[0] is string && cryptoKey != null && cryptoKey.Equals((string)values[0])) {
          context.licenseKeys = (Hashtable)values[1];
        }
      }
    }

    private static Stream OpenLicenseFile(Uri licenseFile) {
      Stream stream = null;
      PermissionSet permissions = new PermissionSet(PermissionState.Unrestricted);
      permissions.Assert();
      try {
        try {
          // WebClient opens both file and web URIs here; any failure is swallowed and yields a
          // null stream, which leaves the key table empty.
          stream = new System.Net.WebClient().OpenRead(licenseFile.ToString());
        } catch (Exception) {
        }
      } finally {
        CodeAccessPermission.RevertAssert();
      }
      return stream;
    }

    private sealed class LicenseBinder : SerializationBinder {
      /// <summary>
      /// Type names are compared ordinally and resolved from the core library assembly, whatever
      /// assembly name is supplied. Any other type throws SerializationException, which stops
      /// Deserialize in LoadLicenses.
      /// </summary>
      private static readonly string[] AllowedTypes = new string[] {
        "System.Object[]",
        "System.String",
        "System.Collections.Hashtable",
        "System.Collections.CaseInsensitiveComparer",
        "System.Collections.CaseInsensitiveHashCodeProvider",
        "System.OrdinalComparer",
        "System.CultureAwareComparer"
      };

      public override Type BindToType(string assemblyName, string typeName) {
        foreach (string allowed in AllowedTypes) {
          if (string.Equals(allowed, typeName, StringComparison.Ordinal)) {
            return typeof(object).Assembly.GetType(typeName);
          }
        }
        throw new SerializationException("Unexpected type in license data: " + typeName);
      }
    }
  }
}

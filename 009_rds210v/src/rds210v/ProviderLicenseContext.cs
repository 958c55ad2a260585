using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;

namespace rds210v {

  internal sealed class ProviderLicenseContext : LicenseContext {
    internal Hashtable savedLicenseKeys;

    public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) {
      if (this.savedLicenseKeys == null) {
        Uri licenseFile = null;
        if (resourceAssembly == null) {
          string rawFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
          string appBase;
          // Reading ApplicationBase is wrapped in an unrestricted file permission assert, reverted
          // in finally even if the read throws.
          FileIOPermission permission = new FileIOPermission(PermissionState.Unrestricted);
          permission.Assert();
          try {
            appBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
          } finally {
            CodeAccessPermission.RevertAssert();
          }
          // Without either value, licenseFile stays null and the resource search below runs.
          if (rawFile != null && appBase != null) {
            licenseFile = new Uri(new Uri(appBase), rawFile);
          }
        }

        if (licenseFile == null && resourceAssembly == null) {
          resourceAssembly = Assembly.GetEntryAssembly();
          if (resourceAssembly == null) {
            foreach (Assembly candidate in AppDomain.CurrentDomain.GetAssemblies()) {
              // Dynamic assemblies built by AssemblyBuilder are skipped before their code base is
              // read.
              if (candidate is AssemblyBuilder) {
                continue;
              }
              // A code base ending in Tool.exe gives the name Tool.exe, the resource
              // Tool.exe.licenses and the key TOOL.EXE.
              string fileName = new Uri(candidate.EscapedCodeBase, true).LocalPath;
              fileName = new FileInfo(fileName).Name;
              Stream stream = candidate.GetManifestResourceStream(fileName + ".licenses");
              if (stream == null) {
                // Exact lookup first, then a case-insensitive match over the resource names.
                stream = GetManifestResourceIgnoreCase(candidate, fileName + ".licenses");
              }
              if (stream != null) {
                this.LoadLicenses(stream, fileName.ToUpper(CultureInfo.InvariantCulture), this);
                // The first assembly with a matching resource ends the search, whether or not its
                // key matched.
                break;
              }
            }
          } else {
            string fileName = new Uri(resourceAssembly.EscapedCodeBase, true).LocalPath;
            fileName = new FileInfo(fileName).Name;
            string resourceName = fileName + ".licenses";
            Stream stream = resourceAssembly.GetManifestResourceStream(resourceName);
            if (stream == null) {
              string match = null;
              CompareInfo comparer = CultureInfo.InvariantCulture.CompareInfo;
              foreach (string existing in resourceAssembly.GetManifestResourceNames()) {
                if (comparer.Compare(existing, resourceName, CompareOptions.IgnoreCase) == 0) {
                  match = existing;
                  break;
                }
              }
              if (match != null) {
                stream = resourceAssembly.GetManifestResourceStream(match);
              }
            }
            if (stream != null) {
              this.LoadLicenses(stream, fileName.ToUpper(CultureInfo.InvariantCulture), this);
            }
          }
        }

        if (licenseFile != null && this.savedLicenseKeys == null) {
          Stream stream = OpenLicenseUri(licenseFile);
          if (stream != null) {
            string[] segments = licenseFile.Segments;
            string lastSegment = segments[segments.Length - 1];
            // The key is the last path segment without its final extension: "app.exe.licenses"
            // gives "APP.EXE"; a segment with no dot makes Substring throw
            // ArgumentOutOfRangeException.
            string key = lastSegment.Substring(0, lastSegment.LastIndexOf("."));
            this.LoadLicenses(stream, key.ToUpper(CultureInfo.InvariantCulture), this);
          }
        }

        if (this.savedLicenseKeys == null) {
          // Caching an empty table stops later calls from searching again; unknown types then get
          // null.
          this.savedLicenseKeys = new Hashtable();
        }
      }
      return (string)this.savedLicenseKeys[type.AssemblyQualifiedName];
    }

    private Stream GetManifestResourceIgnoreCase(Assembly assembly, string resourceName) {
      CompareInfo comparer = CultureInfo.InvariantCulture.CompareInfo;
      foreach (string existing in assembly.GetManifestResourceNames()) {
        if (comparer.Compare(existing, resourceName, CompareOptions.IgnoreCase) == 0) {
          resourceName = existing;
          break;
        }
      }
      return assembly.GetManifestResourceStream(resourceName);
    }

    internal void LoadLicenses(Stream stream, string cryptoKey, ProviderLicenseContext context) {
      IFormatter formatter = new BinaryFormatter();
      formatter.Binder = new LicenseDataBinder();
      // Stack walks are limited to serialization permission, which is then asserted; both are
      // reverted in finally.
      new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
      new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).Assert();
      object data;
      try {
        data = formatter.Deserialize(stream);
      } finally {
        CodeAccessPermission.RevertAssert();
        CodeAccessPermission.RevertPermitOnly();
      }
      if (data is object[]) {
        object[] values = (object[])data;
        // Only an object array whose first element is a string equal to cryptoKey replaces the
        // cache with its second element; otherwise the cache is left as it was. A second element
        // that is not a Hashtable throws InvalidCastException.
        if (values[0] is string && cryptoKey != null && cryptoKey.Equals((string)values[0])) {
          context.savedLicenseKeys = (Hashtable)values[1];
        }
      }
    }

    private static Stream OpenLicenseUri(Uri licenseFile) {
      Stream stream = null;
      PermissionSet permissions = new PermissionSet(PermissionState.Unrestricted);
      permissions.Assert();
      try {
        try {
          // Any failure to open is swallowed and null returned, so a missing license file just
          // leaves the table unloaded.
          stream = new WebClient().OpenRead(licenseFile.ToString());
        } catch (Exception) {
        }
      } finally {
        CodeAccessPermission.RevertAssert();
      }
      return stream;
    }

    private sealed class LicenseDataBinder : SerializationBinder {
      public override Type BindToType(string assemblyName, string typeName) {
        // Only these four mscorlib types bind; any other type throws SerializationException, which
        // neither LoadLicenses nor GetSavedLicenseKey catches.
        if (assemblyName != null && assemblyName.StartsWith("mscorlib", StringComparison.Ordinal) &&
            (typeName == "System.Collections.Hashtable" || typeName == "System.String" ||
             typeName == "System.Object[]" || typeName == "System.Object")) {
          return Type.GetType(typeName);
        }
        throw new SerializationException("Unexpected type in license data: " + typeName);
      }
    }
  }
}

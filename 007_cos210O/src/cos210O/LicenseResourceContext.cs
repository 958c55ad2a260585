/*
 * Loads, on the first key request, a table that maps assembly-qualified type names to saved
 * license keys, then caches it. When no resource assembly is passed in, the table comes from the
 * AppDomain's license file, or else from a ".licenses" manifest resource. LoadLicenses
 * deserializes with a binder limited to object[], string and Hashtable, and keeps the table only
 * when its leading key matches. If nothing loads, an empty table is cached, so every lookup
 * returns null.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Permissions;

namespace cos210O {
  internal sealed class LicenseResourceContext : LicenseContext {
    internal Hashtable savedLicenseKeys;

    public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) {
      // The whole load runs only while the table is null, so it is attempted once; a failed load
      // still ends with an empty table.
      if (savedLicenseKeys == null) {
        Uri requestUri = null;
        if (resourceAssembly == (Assembly)null) {
          string licenseFile = AppDomain.CurrentDomain.SetupInformation.LicenseFile;
          FileIOPermission perm = new FileIOPermission(System.Security.Permissions.PermissionState.Unrestricted);
          // The assert covers only the ApplicationBase read, and the finally reverts it even if
          // that read throws.
          perm.Assert();
          string applicationBase;
          try {
            applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
          }
          finally {
            CodeAccessPermission.RevertAssert();
          }

          // The license file is resolved against the application base; if either setting is null,
          // no URI is built and the resource search runs instead.
          if (licenseFile != null && applicationBase != null) {
            requestUri = new Uri(new Uri(applicationBase), licenseFile);
          }
        }

        if (requestUri == (Uri)null && resourceAssembly == (Assembly)null) {
          resourceAssembly = Assembly.GetEntryAssembly();
          if (resourceAssembly == (Assembly)null) {
            Assembly[] assemblies = System.AppDomain.CurrentDomain.GetAssemblies();
            for (int index = 0; index < assemblies.Length; ++index) {
              Assembly assembly = assemblies[index];
              // AssemblyBuilder instances are skipped. For others, the resource name is the
              // code-base file name plus ".licenses": Host.exe gives Host.exe.licenses and the key
              // HOST.EXE.
              if (!(assembly is System.Reflection.Emit.AssemblyBuilder)) {
                string name = new Uri(assembly.EscapedCodeBase, true).LocalPath;
                name = new FileInfo(name).Name;
                Stream manifestResource = assembly.GetManifestResourceStream(name + ".licenses");
                if (manifestResource == null) {
                  manifestResource = FindResourceIgnoreCase(assembly, name + ".licenses");
                }
                if (manifestResource != null) {
                  LoadLicenses(manifestResource, name.ToUpper(CultureInfo.InvariantCulture), this);
                  // Stops at the first assembly that has the resource, even when its key then
                  // fails to match.
                  break;
                }
              }
            }
          }
          else {
            string name = new Uri(resourceAssembly.EscapedCodeBase, true).LocalPath;
            name = new FileInfo(name).Name;
            String licenseName = name + ".licenses";
            Stream manifestResource = resourceAssembly.GetManifestResourceStream(licenseName);
            if (manifestResource == null) {
              String trueName = null;
              CompareInfo comp = CultureInfo.InvariantCulture.CompareInfo;
              string[] resNames = resourceAssembly.GetManifestResourceNames();
              foreach (string resName in resNames) {
                if (comp.Compare(resName, licenseName, CompareOptions.IgnoreCase) == 0) {
                  trueName = resName;
                  break;
                }
              }

              if (trueName != null) {
                manifestResource = resourceAssembly.GetManifestResourceStream(trueName);
              }
            }

            if (manifestResource != null) {
              LoadLicenses(manifestResource, name.ToUpper(CultureInfo.InvariantCulture), this);
            }
          }
        }

        if ((requestUri != (Uri)null) && (savedLicenseKeys == null)) {
          Stream stream = OpenLicenseUri(requestUri);
          if (stream != null) {
            string[] segments = requestUri.Segments;
            // The key is the last URI segment up to its final dot, upper-cased: Host.exe.licenses
            // gives HOST.EXE. A segment with no dot makes Substring throw.
            string str1 = segments[segments.Length - 1];
            string str2 = str1.Substring(0, str1.LastIndexOf("."));
            LoadLicenses(stream, str2.ToUpper(CultureInfo.InvariantCulture), this);
          }
        }

        if (savedLicenseKeys == null) {
          savedLicenseKeys = new Hashtable();
        }
      }

      return (string)savedLicenseKeys[type.AssemblyQualifiedName];
    }

    /// <summary>
    /// If no name matches, the original name is used again, and GetManifestResourceStream returns
    /// null for it.
    /// </summary>
    private Stream FindResourceIgnoreCase(Assembly assembly, String name) {
      CompareInfo comp = CultureInfo.InvariantCulture.CompareInfo;
      string[] resNames = assembly.GetManifestResourceNames();
      foreach (string resName in resNames) {
        if (comp.Compare(resName, name, CompareOptions.IgnoreCase) == 0) {
          name = resName;
          break;
        }
      }
      return assembly.GetManifestResourceStream(name);
    }

    internal void LoadLicenses(Stream stream, string cryptoKey, LicenseResourceContext context) {
      IFormatter formatter = new BinaryFormatter();
      formatter.Binder = new LicenseDataBinder();
      // Both stack-walk modifiers cover only the Deserialize call; the finally reverts them even
      // when it throws.
      new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).PermitOnly();
      new SecurityPermission(SecurityPermissionFlag.SerializationFormatter).Assert();

      object deserialize;
      try {
        deserialize = formatter.Deserialize(stream);
      }
      finally {
        CodeAccessPermission.RevertAssert();
        CodeAccessPermission.RevertPermitOnly();
      }

      if (deserialize is object[]) {
        object[] objArray = (object[])deserialize;
        // Expects a pair of key and table. Element 1 is kept only when element 0 is a string equal
        // to cryptoKey; otherwise the context's table is left unchanged.
        if (objArray[0] is string && cryptoKey != null && cryptoKey.Equals((string)objArray[0])) {
          context.savedLicenseKeys = (Hashtable)objArray[1];
        }
      }
    }

    /// <summary>
    /// Any failure to open the URI is swallowed and yields null, so the caller simply loads no
    /// keys.
    /// </summary>
    private static Stream OpenLicenseUri(Uri uri) {
      Stream stream = null;
      PermissionSet permissionSet = new PermissionSet(System.Security.Permissions.PermissionState.Unrestricted);
      permissionSet.Assert();
      try {
        stream = new WebClient().OpenRead(uri.ToString());
      }
      catch (Exception) {
      }
      finally {
        CodeAccessPermission.RevertAssert();
      }

      return stream;
    }

    private sealed class LicenseDataBinder : SerializationBinder {
      public override Type BindToType(string assemblyName, string typeName) {
        // With throwOnError false, an unknown type comes back null, matches none of the three
        // allowed types, and so also throws SerializationException.
        Type type = Type.GetType(typeName + ", " + assemblyName, false);
        if (type == typeof(object[]) || type == typeof(string) || type == typeof(Hashtable)) {
          return type;
        }
        throw new SerializationException("Unexpected type in license data: " + typeName);
      }
    }
  }
}

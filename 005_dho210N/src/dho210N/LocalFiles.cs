using System;
using System.IO;

namespace dho210N {
  /// <summary>
  /// Local files of the handlers: J reads a file's bytes, b and C its text (the property lists
  /// named by ContactPropertiesFile and the like). A file that cannot be read throws VC.
  /// </summary>
  internal class LocalFiles {
    /// <summary>The text of a local file; the path is mapped through the context when there is one.</summary>
    public static string C(object context, string path, int mode) {
      HubSpotOperationContext operation = context as HubSpotOperationContext;
      string file = operation != null ? operation.MapPath(path) : Environment.ExpandEnvironmentVariables(path);
      try {
        return File.ReadAllText(file);
      } catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) {
        throw new VC("500", ex.Message);
      }
    }

    /// <summary>The text of a local file, the path mapped through the context.</summary>
    public static string b(HubSpotOperationContext context, string path, int mode) {
      return C(context, path, mode);
    }

    /// <summary>The bytes of a local file (the path mapped through the context).</summary>
    public static byte[] J(HubSpotOperationContext context, string path, int mode) { return System.IO.File.ReadAllBytes(context.MapPath(path)); }
  }
}

using System;

namespace dho210N {
  /// <summary>Local files of the handlers: J reads a file's bytes; C and b are compile-only (plain, no behaviour yet).</summary>
  internal class RO {
    public static dynamic C(params object[] a) { return null; }
    public static dynamic b(params object[] a) { return null; }
    /// <summary>The bytes of a local file (the path mapped through the context).</summary>
    public static byte[] J(FaC context, string path, int mode) { return System.IO.File.ReadAllBytes(context.MapPath(path)); }
  }
}

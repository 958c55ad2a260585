using System;
using System.IO;

namespace bj210Q {
    /// <summary>Reads a local file for upload.</summary>
    static class UploadFileReader {
        public static byte[] ReadAll(OperationContext context, string path, int mode) { return File.ReadAllBytes(path); }
    }
}

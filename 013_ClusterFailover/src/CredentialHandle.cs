/*
 * Wraps an unmanaged security credential handle so that it is freed at most once, by Dispose or by
 * the finalizer, and records the settings it was built with. Callers store those settings with
 * Configure and later ask MatchesSettings whether this handle fits a new request with the same
 * parameters. Equals compares the two halves of the underlying handle.
 */
namespace Cluster.Failover {
  using System;
  using System.Net.Sockets;
  using System.Net.Security;
  using System.Security.Cryptography.X509Certificates;
  using System.Security.Cryptography;
  using nsoftware.Sys.Internal.Public;

  internal sealed class CredentialHandle :
    IDisposable
  {

    private int intSetting1;
    private bool boolSetting1;
    private bool boolSetting2;
    private bool boolSetting3;
    private int intSetting2;
    private string stringSetting1;
    private string stringSetting2;
    private IntPtr pointerSetting;
    private SecHandle handle = null;
    private bool disposed = false;
    public CredentialHandle(SecHandle credentials) {
      handle = credentials;
    }

    ~CredentialHandle() {
      Dispose(false);
    }

    public SecHandle GetCredentials() {
      SecHandle result;
      result = handle;
      return(result);
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing) {
      bool skip;
      // A second Dispose call, or one on a null handle, frees nothing but still marks the instance
      // disposed.
      skip = (disposed | (handle == null));
      if (!skip) {
        try {
          try {
            // Any exception from freeing is swallowed so Dispose and the finalizer never throw,
            // and the finally block clears the handle even then.
            SecurityBase.FreeCredentialsHandle(this.handle);
          }
          catch {}
        }
        finally {
          handle = null;
        }
                
      }
      disposed = true;
    }

    public override bool Equals(object obj) {
      bool ret;
      CredentialHandle other;
      bool val;
      val = (obj == null || !(obj is CredentialHandle));
      if (val) {
        ret = false;
      }
      else {
        other = (CredentialHandle)obj;
        // A null handle on either side makes the result false, even when both sides are null.
        val = (handle == null || other.GetCredentials() == null);
        if (val) {
          ret = false;
        }
        else {
          ret = ((handle.dwLower== other.GetCredentials().dwLower)  && (handle.dwUpper== other.GetCredentials().dwUpper));
        }
      }
      return(ret); 
    }

    public override int GetHashCode() {
      int ret;
      // The hash comes from the object reference, not from dwLower or dwUpper.
      ret = base.GetHashCode();
      return(ret); 
    }

    public void Configure(int int1, bool bool1, bool bool2, bool bool3, int int2, String string1, String string2, IntPtr pointer) {
      intSetting1 = int1;
      boolSetting1 = bool1;
      boolSetting2 = bool2;
      boolSetting3 = bool3;
      intSetting2 = int2;
      stringSetting1 = string1;
      stringSetting2 = string2;
      pointerSetting = pointer;
    }

    public bool MatchesSettings(int int1, bool bool1, bool bool2, bool bool3, int int2, String string1, String string2, IntPtr pointer) {
      bool ret;
      // Strings match by Equals, so "a" matches "a" but not "A", and null matches only null. The
      // pointer is compared by value.
      ret = (
      (intSetting1 == int1) &&
      (boolSetting1 == bool1) &&
      (boolSetting2 == bool2) &&
      (boolSetting3 == bool3) &&
      (intSetting2 == int2) &&
      (
      ((string1 == null) && (stringSetting1 == null)) ||
      ((stringSetting1 != null) && stringSetting1.Equals(string1))
      ) &&
      (
      ((string2 == null) && (stringSetting2 == null)) ||
      ((stringSetting2 != null) && stringSetting2.Equals(string2))
      ) &&
      (pointerSetting == pointer)
      );
      return(ret); 
    }
  }
}

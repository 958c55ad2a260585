/*
 * Holds a volatile cancellation flag that Cancel sets, so a read on another thread sees the
 * change.
 */
using System.Data.Common;
using System.Security.Cryptography.X509Certificates;


namespace rds210v {
internal class ODataRequestState
{
  private volatile bool cancelRequested = false;

  public void Cancel() {
    cancelRequested = true;
  }

} // ODataRequestState

} // rds210v

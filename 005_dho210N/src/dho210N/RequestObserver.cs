using System;

namespace dho210N {
  /// <summary>
  /// Looks after one request that HubSpotOperationContext.SendRequest sends: hB before it goes, hh when the reply is an error
  /// or has no content (ckc holds the reply's status), hm for the authentication check. By
  /// default an error is thrown on.
  /// </summary>
  internal class RequestObserver {
    /// <summary>The status of the reply being looked after.</summary>
    internal class Status {
      private readonly int code;

      public Status(int code) {
        this.code = code;
      }

      public int d() {
        return code;
      }
    }

    public HubSpotOperationContext H;
    public Status ckc;

    public RequestObserver() {
    }

    public RequestObserver(HubSpotOperationContext context) {
      H = context;
    }

    public virtual void hB(string requestType){}

    public virtual void hh(Exception error) {
      if (error != null)
        throw error;
    }

    public virtual void hm(){}
    public virtual FKs vz(){return null;}
  }
}

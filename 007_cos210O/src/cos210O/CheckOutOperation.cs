/*
 * Checks out a project and, on a "checked out in another session" error, forces a check-in and
 * asks for a retry. On success it copies any etag value from the HTTP client onto the item and
 * writes a Success row.
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal sealed class CheckOutOperation : ServerCallOperation {
    protected internal override string tY() {
        string projectId = a.Fj("ProjectId");
        string path = Bc.QL("ProjectServer/Projects({0})/checkOut()", this.wl(projectId));
        return path;
    }
    protected internal override bool wA(System.Exception error) {
        // On this error the item gets force=true, so the CheckInOperation from
        // ServerCallOperation.b() checks the draft in with force. The RetryableException then lets
        // the checkout run again.
        if (Bc.T(this.dfl, "CICOCheckedOutInOtherSession", true))
        {
            this.a.RF("force", "true");
            this.w.PI(ServerCallOperation.b(), this.a);
            RetryableException checkedOut = new RetryableException(this.dfl);
            checkedOut.U(1);
            checkedOut.b(500);
            throw checkedOut;
        }
        this.p();
        bool handled = false;
        return handled;
    }
    public override void eF(OperationItem item)
    {
        object etag = this.Y.U().M().n("etag");
        if (etag != null)
        {
            item.RF("etag", (string)etag);
        }
        this.w.FC().dg("*");
        this.w.Pw("Success", "true");
        this.w.FO();
    }
}
}

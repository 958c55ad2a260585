/*
 * Publishes a project draft, with the checkin flag read from the item. On errors other than "not
 * checked out", it runs a CheckInOperation with the context's attributes before the error
 * propagates. A "not checked out" error goes through the timeout check in p() instead. Success
 * rows are written only for msp_operation calls.
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal sealed class PublishOperation : ServerCallOperation {
    protected internal override string tY() {
        string checkIn = Bc.hw(Bc.GetBoolean(this.a.Fj("checkin"), false)).ToLower();
        string projectId = this.a.Fj("ProjectId");
        string template = "ProjectServer/Projects({0})/Draft/publish({1})";
        string path;
        string[] args = new string[2];
        args[0] = this.wl(projectId);
        args[1] = checkIn;
        path = Bc.QH(template, args);
        return path;
    }
    protected internal override bool wA(System.Exception error) {
        bool handled;
        bool notCheckedOut = Bc.T(this.dfl, "CICONotCheckedOut", true);
        if (!notCheckedOut)
        {
            this.w.PI(ServerCallOperation.b(), this.w.Fe());
        }
        else
        {
            this.p();
        }
        // This always returns false, so ServerCallOperation.lj still rethrows the original error
        // unless p() throws first.
        handled = false;
        return handled;
    }
    public override void eF(OperationItem item)
    {
        if (O)
        {
            this.w.FC().dg("*");
            this.w.Pw("Success", "true");
            this.w.FO();
        }
    }
}
}

/*
 * Checks in a project's draft, with the force flag taken from the item, and writes a Success row
 * only for calls flagged by msp_operation. CheckOutOperation runs it with force set to "true".
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal sealed class CheckInOperation : ServerCallOperation {
    protected internal override string tY() {
        // "force" defaults to false when absent, and the converted flag is lower-cased before it
        // goes into the URL.
        string force = Bc.hw(Bc.GetBoolean(this.a.Fj("force"), false)).ToLower();
        string projectId = this.a.Fj("ProjectId");
        string template = "ProjectServer/Projects({0})/Draft/checkIn({1})";
        string path;
        string[] args = new string[2];
        args[0] = this.wl(projectId);
        args[1] = force;
        path = Bc.QH(template, args);
        return path;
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
    protected internal override bool wA(System.Exception error) {
        this.p();
        bool handled = false;
        return handled;
    }
}
}

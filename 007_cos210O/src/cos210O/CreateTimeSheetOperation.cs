/*
 * Creates a timesheet for a period. The constructor rejects any insert column other than ProjectId
 * and PeriodId, and tY builds the createTimeSheet path from the item's periodId. eF writes the
 * PeriodId taken from the context rather than from the response item. No body is sent, since tN
 * only applies authentication.
 */
using EvdeFen.Http;
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal sealed class CreateTimeSheetOperation : ServerCallOperation {
    public CreateTimeSheetOperation(SqlCollection<SqlColumn> columns) {
        foreach (SqlColumn column in columns)
        {
            string name = column.GetColumnName();
            bool allowed = Bc.DY(name, "ProjectId") || Bc.DY(name, "PeriodId");
            // A single other column fails the whole insert with a 500 error that lists the two
            // allowed names.
            if (!allowed)
            {
                throw new Uz("500", Bc.QL("Only the following columns are supported for insert: {0}.", "ProjectId, PeriodId"));
            }
        }
    }
    public override void tN()
    {
        AuthenticationSetup.f(this.w, this.a);
    }
    public override void eF(OperationItem item)
    {
        jcf.U(w, 1);
        w.Pw("PeriodId", w.FN("PeriodId"));
        w.FO();
    }
    protected internal override string tY() {
        // The value is read as "periodId" from the item, and Bc.OB is given the required-column
        // message for PeriodId.
        string periodId = a.Fj("periodId");
        Bc.OB(periodId, Bc.QL("Column '{0}' is required.", "PeriodId"));
        string template = "ProjectServer/TimeSheetPeriods({0})/createTimeSheet()";
        string path;
        string[] args = new string[1];
        args[0] = wl(periodId);
        path = Bc.QH(template, args);
        return path;
    }
    protected internal override bool wA(System.Exception error) {
        p();
        bool handled = false;
        return handled;
    }
}
}

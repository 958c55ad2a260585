/*
 * Checks that a stage insert names all four required link columns, then builds a JSON body from
 * the item's column values for the stage-add path. The constructor runs the check before any
 * request is made. During ServerCallOperation.lj, tN stores the body as the "postdata" attribute
 * and tY supplies the path. eF then writes back the Id from the response item.
 */
using System;
using System.Runtime.CompilerServices;
using EvdeFen.Http;
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal sealed class AddStageOperation : ServerCallOperation {
    public AddStageOperation(SqlCollection<SqlColumn> columns) {
        string required = "LinkedWorkflowStatusPage, Name, LinkedPhase, LinkedProjectDetailPages";
        // Both the collected names and the required names are lower-cased, so the check ignores
        // case and "name" satisfies "Name".
        gcY<string, string> specified = new gcY<string, string>();
        foreach (SqlColumn column in columns)
        {
            specified.T(column.GetColumnName().ToLower(), "");
        }
        foreach (string name in Bc.p(required, true, ",", true))
        {
            if (!specified.ContainsKey(name.ToLower()))
            {
                // The message lists all four required names, not just the one that is missing.
                throw new Uz("500", Bc.QL("Columns '{0}' are required.", required));
            }
        }
    }

    public override void tN() {
        AuthenticationSetup.f(base.w, base.a);
        JsonBodyBuilder body = new JsonBodyBuilder();
        this.AddParameter(body, "PhaseId", "LinkedPhase", RU<RB>.p);
        this.AddParameter(body, "Name", "Name", RU<RB>.p);
        this.AddParameter(body, "WorkflowStatusPageId", "LinkedWorkflowStatusPage", RU<RB>.p);
        string detailPages = base.a.Fj("LinkedProjectDetailPages");
        int index = 0;
        // Each entry from LinkedProjectDetailPages gets its own indexed element: the first goes to
        // ProjectDetailPages[0]/Id, the next to [1]/Id, and so on.
        foreach (string page in Bc.p(detailPages, true, ",", true))
        {
            body.a("/json/parameters/ProjectDetailPages[" + index++ + "]/Id", page, RU<RB>.p);
        }
        this.AddParameter(body, "Behavior", "Behavior", RU<RB>.D);
        this.AddParameter(body, "CheckInRequired", "CheckInRequired", RU<RB>.y);
        this.AddParameter(body, "SubmitDescription", "SubmitDescription", RU<RB>.p);
        this.AddParameter(body, "Description", "Description", RU<RB>.p);
        // JsonRequestOperation.lj reads this "postdata" attribute from its context as the request
        // body.
        base.a.RF("postdata", body.ToString());
    }
    /// <summary>
    /// When Bc.EE holds for a column's value, that parameter is left out of the body, so optional
    /// fields such as Description appear only when given.
    /// </summary>
    private void AddParameter(JsonBodyBuilder body, string parameterName, string columnName, int type) {
        string value = base.a.Fj(columnName);
        if (!Bc.EE(value))
        {
            body.a("/json/parameters/" + parameterName, value, type);
        }
    }
    public override void eF(OperationItem item)
    {
        jcf.U(w, 1);
        w.Pw("Id", item.Fj("Id"));
        w.FO();
    }
    protected internal override string tY() {
        string path = "ProjectServer/Stages/Add()";
        return path;
    }
    protected internal override bool wA(System.Exception error) {
        p();
        bool handled = false;
        return handled;
    }
}
}

/*
 * Checks a connection by sending a GET for at most one project, and reports success when the
 * request completes. The service and key column depend on the schema: "odataV1" uses ProjectData
 * and ProjectId, and anything else uses ProjectServer and Id. The default gives the base URL plus
 * "ProjectServer/Projects?$select=Id&$skip=0&$top=1".
 */
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class TestConnectionOperation : TestConnectionOperationBase, IOperation {
    public void lj(OperationContext context) {
        this.H(context);
        RequestSetup.v(this, context, this.cze);
        czj = "JSON";
        string schema = this.cze.Fj("schema");
        string service = "ProjectServer";
        string keyColumn = "Id";
        if (Bc.DY(schema, "odataV1"))
        {
            service = "ProjectData";
            keyColumn = "ProjectId";
        }
        this.cze.RF("url", RequestSetup.n(this.cze) + service + "/Projects?$select=" + keyColumn + "&$skip=0&$top=1");
        this.cze.RF("repeatElementXPath", "/");
        this.cze.RF("method", "GET");
        context.Bj(new JsonRequestOperation(), this.cze, this);
        // Reached only when Bj returns without throwing.
        context.Pw("success", "true");
    }
    public override void eF(OperationItem item)
    {
        item.RF("Success", "true");
        I.FO();
    }
    public string eI()
    {
        string empty = "";
        return empty;
    }
}
}

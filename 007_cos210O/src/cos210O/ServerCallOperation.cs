/*
 * Subclasses supply tY for the path and may override tN, eF and wA. lj copies the context's
 * attributes into the item from context.FR() and sets its url to the base URL plus tY(). It then
 * clears repeatElementXPath, reads msp_operation into O, runs tN, and executes a fresh
 * JsonRequestOperation with this object as item receiver. On failure, the server's error text goes
 * into dfl and wA decides whether to absorb the error; otherwise it is rethrown as Uz, with code
 * 500 when it was not one already. The url attribute is restored in every case.
 */
using EvdeFen.Http;
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
/// <summary>
/// Base class for single server operations. It builds the URL from the operation path and runs the
/// request with JsonRequestOperation.
/// </summary>
internal abstract class ServerCallOperation : IOperation, IItemReceiver {
    protected internal bool O = false;
    /// <summary>
    /// Holds the request attributes; its url is overwritten only while lj runs.
    /// </summary>
    protected internal OperationItem a = null;
    protected internal OperationContext w = null;
    protected internal JsonRequestOperation Y = null;
    /// <summary>
    /// Holds the error text from the server's error response, or the exception's own text when that
    /// response cannot be read. It is set before wA runs.
    /// </summary>
    protected internal string dfl = null;

    internal ServerCallOperation() { }

    /// <summary>
    /// CheckOutOperation and PublishOperation run this CheckInOperation from their error handlers.
    /// </summary>
    public static IOperation b()
    {
        IOperation operation = new CheckInOperation();
        return operation;
    }

    public static IOperation v()
    {
        IOperation operation = new CheckOutOperation();
        return operation;
    }

    public static IOperation L()
    {
        IOperation operation = new PublishOperation();
        return operation;
    }

    public static IOperation o()
    {
        IOperation operation = new ContextInfoOperation();
        return operation;
    }

    public static IOperation wg(SqlCollection<SqlColumn> columns)
    {
        IOperation operation = new CreateTimeSheetOperation(columns);
        return operation;
    }

    public static IOperation wB(SqlCollection<SqlColumn> columns)
    {
        IOperation operation = new AddStageOperation(columns);
        return operation;
    }

    public void lj(OperationContext context) {
        w = context;
        a = context.FR();
        Bc.CopyAttributes(context.Fe(), a, false);
        string originalUrl = a.Fj("url");
        // tY() runs after the attribute copy, so its reads see the values copied from the context.
        a.RF("url", RequestSetup.n(a) + this.tY());
        a.RF("repeatElementXPath", "");
        O = Bc.GetBoolean(a.Fj("msp_operation"), false);
        Y = new JsonRequestOperation();
        // tN runs after O and Y are set and before the request, so a body stored in "postdata" is
        // in place in time.
        this.tN();
        try {
            context.Bj(Y, a, this);
        } catch (System.Exception ex) {
            this.dfl = ReadErrorResponse(Y, ex);
            bool handled = this.wA(ex);
            if (!handled)
            {
                if (ex is Uz)
                {
                    throw (Uz)ex;
                }
                throw new Uz("500", Bc.oV(ex));
            }
        } finally {
            // Restoring the saved url keeps the rewritten path out of later uses of the item,
            // including after a retry exception.
            this.a.RF("url", originalUrl);
        }
    }

    protected internal virtual bool wA(System.Exception error) {
        bool handled = false;
        return handled;
    }

    protected internal abstract string tY();

    public virtual void eF(OperationItem item) {
        w.FO();
    }

    public virtual void tN() { }

    private string ReadErrorResponse(JsonRequestOperation operation, System.Exception error) {
        string message;
        try {
            ErrorResponseReader reader = new ErrorResponseReader("json", operation.n());
            reader.r(true);
            // Only the response preview is parsed, so error text comes from at most the start of a
            // long body.
            reader.T(operation.Q().q());
            message = reader.u();
        } catch (System.Exception) {
            message = Bc.oV(error);
        }
        return message;
    }
    protected internal string wl(string id)
    {
        string literal = "guid'" + id + "'";
        return literal;
    }

    /// <summary>
    /// When dfl passes the Bc.T check against the security-validation timeout message, the
    /// connection's "_persist_digestheader_expires" is set to "0". A RetryableException carrying
    /// that text is then thrown.
    /// </summary>
    protected internal void p() {
        if (Bc.T(this.dfl, "The security validation for this page has timed out.", true))
        {
            RetryableException error = new RetryableException(this.dfl);
            ((ProjectDataConnectionBase)w.Fu("connection")).SetConnectionProperty("_persist_digestheader_expires", "0");
            throw error;
        }
    }
    public string eI() {
        string empty = "";
        return empty;
    }
}
}

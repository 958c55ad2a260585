/*
 * Runs one HTTP request with a JSON body and passes the response through a JsonResponseParser,
 * acting as its own header and body receiver. lj reads settings, token, method and body from the
 * context, sends the request, then finishes the parser. While the request runs, header values
 * arrive through t and body chunks through g. A parse error in a chunk is stored and rethrown only
 * after the request and parser finish. The start of the response is kept as a preview, which
 * ServerCallOperation reads to extract server error text.
 */
using EvdeFen.Core.SystemProcedures.Net;
using EvdeFen.Http;
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class JsonRequestOperation : IOperation, IResponseHeaderReceiver, IResponseBodyReceiver {
    protected internal HttpSettings dfj;
    /// <summary>
    /// This is read from repeatElementXPath only while it is null. ServerCallOperation sets that
    /// attribute to "", and TestConnectionOperation sets it to "/".
    /// </summary>
    protected internal string I = null;
    /// <summary>
    /// Holds the first exception caught while parsing a chunk; once it is set, later chunks are
    /// skipped.
    /// </summary>
    private System.Exception failure = null;
    private Bn chunk = new Bn();
    private Bn responsePreview = new Bn();
    private string method = "POST";
    private HttpRequestClient http;
    private JsonResponseParser parser;
    public void lj(OperationContext context) {
        if (dfj == null)
        {
            dfj = new HttpSettings(context.Fe());
        }
        if (I == null)
        {
            I = context.FN("repeatElementXPath");
        }
        // When the context has no method attribute, the POST default is kept.
        method = Bc.Coalesce(context.FN("method"), method);
        string token = context.FN("token");
        if (!Bc.EE(token))
        {
            // A token, when given, is passed to the settings as "Bearer " plus the token.
            dfj.y("Bearer " + token);
        }
        this.http = new HttpRequestClient(dfj);
        this.http.E(this);
        this.http.b(context.FN("postdata"));
        parser = new JsonResponseParser(context);
        parser.Q(true);
        parser.q((string)null, I, true);
        dfj.JN("application/json");
        dfj.f("application/json");
        try {
            this.http.U(method);
        } finally {
            // http.J() runs even when U throws, before the exception leaves lj.
            this.http.J();
        }
        // parser.M() runs after the request ends and before the stored failure is checked.
        parser.M();
        if (failure != null)
        {
            throw new Bh(failure);
        }
    }
    public string eI() {
        string empty = "";
        return empty;
    }
    public void Y(string value) { }
    public void g(byte[] data, string name, string value, string extra, bool[] flags) { }
    public void N(int code, string text) { }
    public void x(string text, int code, string detail) { }
    public void F(int code, string text) { }
    public void x(int code) { }
    public void d(int code, string text) { }
    public void t(string headerName, string headerValue) {
        if (Bc.DY(headerName, "Content-Type"))
        {
            parser.E(headerValue);
        }
    }
    public void Y(int code, string text, string detail) { }
    public void w(string text, bool[] flags) { }
    public void B(string first, string second, string third, string fourth, string fifth, bool flag) { }
    public void N(string text, int code, string detail) { }
    public void N(int code) { }
    public void g(int kind, long position, int count, byte[] data) {
        if (kind == 1 && failure == null)
        {
            try {
                chunk.G(data);
                // A whole chunk is appended each time responsePreview.c() is below 1024, so the
                // preview can pass that bound by one chunk.
                if (responsePreview.c() < 1024)
                {
                    responsePreview.f(chunk);
                }
                parser.m(chunk.j());
            } catch (Uz ex) {
                failure = ex;
            }
        }
    }
    public Bn Q() {
        Bn preview = responsePreview;
        return preview;
    }
    public HttpSettings n() {
        HttpSettings request = dfj;
        return request;
    }
    public HttpRequestClient U() {
        HttpRequestClient client = this.http;
        return client;
    }
}
}

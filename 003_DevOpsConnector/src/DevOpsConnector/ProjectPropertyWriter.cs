using EvdeFen.Sql;

namespace DevOpsConnector
{
    internal class ProjectPropertyWriter : AzureDevOpsCommand, IOperation
    {
        public string GetEmptyString()
        {
            return "";
        }

        public void ApplyProjectProperty(IRequestContext context)
        {
            Execute(context);
            string organization = Settings.Dz("Organization");
            string projectId = context.DD("ProjectId");
            // Example: Organization myorg and ProjectId p1 give
            // .../myorg/_apis/projects/p1/properties, with the api version followed by -preview.1.
            string url = StringUtil.GI((StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/{0}/_apis/projects/{1}/properties?api-version=" + GetApiVersion() + "-preview.1", new string[2] { organization, projectId });
            SqlTextBuilder body = new SqlTextBuilder().Uj("[");
            JsonWriter json = new JsonWriter();
            if (!StringUtil.QL(context.DD("from")))
            {
                json.w("/json/from", context.DD("from"), TypeMap<ColumnValueType>.a);
            }
            json.w("/json/op", context.DD("op"), TypeMap<ColumnValueType>.a);
            json.w("/json/path", context.DD("path"), TypeMap<ColumnValueType>.a);
            if (!StringUtil.QL(context.DD("value")))
            {
                json.w("/json/value", context.DD("value"), TypeMap<ColumnValueType>.a);
            }
            body.Uj(json.ToString());
            body.Uj("]");
            HttpRequest request = new HttpRequest(Settings);
            request.Gh(url);
            request.YJ("application/json-patch+json");
            HttpBody httpBody = new HttpBody(request);
            httpBody.c(body.ToString());
            new HttpExecutor().d(httpBody, "patch");
            // Reached only when the send returns without throwing.
            context.gl("Status", "Success");
            context.Dj();
        }
    }
}

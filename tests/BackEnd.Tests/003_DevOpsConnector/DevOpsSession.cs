using System;
using System.IO;
using Stubs.DevOps;

namespace BackEnd.Tests.DevOpsConnector
{
    /// <summary>The stand-in Azure DevOps Server with one project and repository, and the connection string that reaches it.</summary>
    internal sealed class DevOpsSession : IDisposable
    {
        internal readonly DevOpsServer Server = new DevOpsServer("org");
        internal readonly string ProjectId;
        internal readonly string RepositoryId;
        internal readonly string Folder = Path.Combine(Path.GetTempPath(), "devops-" + Guid.NewGuid().ToString("N")) + "/";

        internal DevOpsSession()
        {
            ProjectId = Server.AddProject("Alpha", "The first project");
            RepositoryId = Server.AddRepository(ProjectId, "alpha-repo");
            Directory.CreateDirectory(Folder);
        }

        /// <summary>On-premise edition, Basic authentication with the personal access token.</summary>
        internal string ConnectionString(string extra = "")
        {
            return "AzureDevOpsEdition='AzureDevOps OnPremise';URL=" + Server.Url + ";Organization=org;AuthScheme=Basic;User=me;PersonalAccessToken="
                + Server.PersonalAccessToken + ";" + extra;
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}

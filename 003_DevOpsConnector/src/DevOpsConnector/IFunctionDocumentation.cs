/*
 * Lets a scalar function return a fixed text describing its usage.
 */
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

namespace DevOpsConnector {
    internal interface IFunctionDocumentation {
        string GetDocumentation();
    }
}

/*
 * Declares an internal class with no state and no behavior.
 */
using System.Security;
using System.Security.Permissions;
using System.Data.Common;
using System.Data.SqlClient;
using Microsoft.Win32;

namespace cos210O
{
    internal class EmptyHelper
    {
        public EmptyHelper()
        {
        }
    }
}

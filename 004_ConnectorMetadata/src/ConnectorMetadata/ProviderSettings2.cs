/*
 * Declares an internal class with only an empty public constructor and no fields or methods, so
 * its instances hold no state.
 */
using System.Data.Common;
using System.Data.SqlClient;
using System.Security;
using System.Security.Cryptography;
using System.Transactions;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Resources;
using System.Management;

namespace ConnectorMetadata {
    internal class ProviderSettings2 {
        public ProviderSettings2() {
        }
    }

}

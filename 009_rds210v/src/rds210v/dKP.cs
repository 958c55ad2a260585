/*
 * Declares a sealed class with no members, so it holds no state or behavior.
 */
using System.Data.SqlTypes;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace rds210v
{
    public sealed class dKP
    {

    }
}

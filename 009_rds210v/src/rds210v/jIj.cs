using System.Data.Common;
using System.Data.SqlTypes;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Transactions;
namespace rds210v
{
    public sealed partial class jIj
    {

    }
}

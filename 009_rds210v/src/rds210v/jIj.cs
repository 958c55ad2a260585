using rds210v.qJN;
using rds210v.Xkp;
using rds210v.gKT;
using rds210v.OfI;
using rds210v.KGA;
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

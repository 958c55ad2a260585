using rds210v.hMq;
using rds210v.NnH;
using rds210v.qJN;
using rds210v.JwH;
using rds210v.Xkp;
using rds210v.gKT;
using rds210v.ZUU;
using rds210v.Rkr;
using rds210v.WYv;
using rds210v.ztU;
using rds210v.wgK;
using rds210v.TGO;
using rds210v.wjd;
using rds210v.KGA;
using rds210v.KwO;
using rds210v.EHh;
using rds210v.SJX;
using rds210v.qSz;
using rds210v.eME;
using rds210v.xwd;
using rds210v.OfI;
using rds210v.WoN;
using rds210v.feS;
using rds210v.zDQ;
using rds210v.BnK;
using rds210v.BIF;
using rds210v.HTN;
using rds210v.Gzu;
using rds210v.VRa;
using rds210v.rTl;
using rds210v.Gaz;
using rds210v.wqD;
using rds210v.Dwn;
using System.Data.SqlTypes;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace rds210v
{
    /// <summary>
    /// Sealed class with no members of its own. Nothing here adds state or behaviour, so any use of
    /// it rests entirely on code outside this declaration.
    /// </summary>
    public sealed class dKP
    {

    }
}

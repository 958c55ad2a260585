using System;

namespace dho210N {
  /// <summary>
  /// The SELECT operation (registered as MELMETRO.HUBSPOTADOOPS.SELECT): reads the input's
  /// "tablename" through the two-phase reader Fzx (ids page by page, then the records by id),
  /// resuming from the input's "rows@next" when an earlier call stopped after a page.
  /// </summary>
  internal class HubSpotSelectOperation : IO {
    public void ez(FaC context) {
      string table = context.Bi("tablename");
      FzI.iu kind = FzI.T(table);
      if (kind == FzI.iu.None)
        throw LwV.D("Select", "The table " + table + " is not read by this operation.");
      new Fzx().E(kind, context, new FPF(), table, -1);
    }
  }
}

/*
 * Plain holder for one principal's outputs; OwnerType starts at -1, which WritePrincipal reports
 * as Group.
 */
using RSSBus;

namespace SharePointConnector {
  internal sealed class PrincipalInfo {
    public string DefaultLogin = "";
    public string Description = "";
    public string Id = "";
    public string Name = "";
    public string OwnerLogin = "";
    public int OwnerType = -1;

  }
}

/*
 * Runs an auth-cookie operation through the context and gathers each item it fires back through
 * FireItem into a private list. LoadCookies then reads the cookie and expiry from the first
 * gathered item into the public fields and clears the list for the next call.
 */
using System;
using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector {
  internal class CookieFetcher : SharePointBatchUtil, RSBCallback {
    public string Cookie;
    public string Expires;
    private ItemList results = new ItemList();

    public void LoadCookies(RSBContext c, RSBItem item) {
      Connection = (ConnectionInfo)c.GetObject("connection");
      ((IOperationCaller)c).Call(new AuthCookieOperation(), item, this);
      try {
        if (results.mB() > 0) {
          ResultItem result = (ResultItem)results.F(0);
          if (result.h("cookie") > 0) {
            this.Cookie = result.O("cookie");
          }
          if (result.h("expires") > 0) {
            Expires = result.O("expires");
          } else {
            // When no expiry comes back, the fallback is one day from now, counted in whole
            // minutes since the Unix epoch. That is the same unit GetPersistedCookieState compares
            // against, so a fresh fallback sits about 1440 above its current-minute value.
            long expire = (long)TimeSpan.FromTicks(DateTime.UtcNow.AddDays(1d).Ticks - new DateTime(1970, 1, 1).Ticks).TotalMinutes;
            Expires = "" + expire;
          }
        }
      } catch (Exception) {
        throw MessageCatalog.CreateException("SharePoint Exception", "Connection set property failed.");
      }
      // Clearing only after reading means the same fetcher can be reused. Items left from one call
      // would otherwise make F(0) return a stale result on the next.
      results.Clear();
    }

    public void FireItem(RSBItem item) {
      ResultItem result = ((ItemWrapper)item).c();
      results.Add(result);
    }
  }
}

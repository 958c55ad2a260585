/*
 * Orders pairs of KeyAwareNameComparer objects. An object flagged IsNoVersion sorts before one
 * that is not flagged. Two objects with the same flag fall back to comparing their lowercased
 * names through StringUtil.Jl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Security.Policy;
using System.Management;
using EvdeFen.Sql;
using System.Windows;
using RSSBus;

namespace SharePointConnector {
  internal class KeyAwareNameComparer : IComparer {
    readonly bool IsNoVersion;
    readonly string name;

    public int Compare(Object x, Object y) {
      if (x is KeyAwareNameComparer && y is KeyAwareNameComparer) {
        KeyAwareNameComparer vs1 = (KeyAwareNameComparer)x;
        KeyAwareNameComparer vs2 = (KeyAwareNameComparer)y;
        if (vs1.IsNoVersion && !vs2.IsNoVersion) {
          return -1;
        }
        else if (!vs1.IsNoVersion && vs2.IsNoVersion) {
          return 1;
        }
        else {
          string sx = vs1.GetName().ToLower();
          string sy = vs2.GetName().ToLower();
          return StringUtil.Jl(sx, sy);
        }
      }
      // If either argument is not a KeyAwareNameComparer, the result is 0, so such values count as
      // equal to anything they meet.
      return 0;
    }
    public string GetName() {
      return name;
    }
  }
}

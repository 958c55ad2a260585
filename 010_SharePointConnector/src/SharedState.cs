/*
 * Declares a class whose only member is a private static DateTimeValue, created once and shared
 * through the static field.
 */
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Security.Policy;
using System.Management;
using EvdeFen.Sql;
using System.Windows;
using RSSBus;

namespace SharePointConnector {
  internal class SharedState {
    private static DateTimeValue dateValue = new DateTimeValue();
  }
}

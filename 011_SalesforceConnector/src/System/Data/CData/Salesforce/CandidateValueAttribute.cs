using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Salesforce {
  /// <summary>
  /// Value holds the comma-separated drop-down choices that SalesforceConnectionStringBuilderConverter
  /// reads.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class CandidateValueAttribute : Attribute {
    private string _value;

    public string Value {
      get { return _value; }
    }

    public CandidateValueAttribute(string value) {
      _value = value;
    }
  }
}

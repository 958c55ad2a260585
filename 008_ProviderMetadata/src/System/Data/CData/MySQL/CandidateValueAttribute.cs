using System;

namespace System.Data.CData.MySQL {
  /// <summary>
  /// Holds the comma-separated list that the converter splits into dropdown entries.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
  public sealed class CandidateValueAttribute : System.Attribute {

    private string _value;
    public string Value {
      get { return _value; }
    }

    public CandidateValueAttribute(string value) {
      _value = value;
    }
  }
}

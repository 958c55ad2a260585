using System;

namespace System.Data.CData.AzureDevOps {
  /// <summary>
  /// Value holds the comma-separated drop-down choices that AzureDevOpsConnectionStringBuilderConverter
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

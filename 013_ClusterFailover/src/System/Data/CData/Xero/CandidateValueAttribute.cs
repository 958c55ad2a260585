using System;

namespace System.Data.CData.Xero {
  /// <summary>
  /// The candidate values of a connection property in the <see cref="XeroConnectionStringBuilder"/>
  /// designer: a comma-separated list of choices, split by XeroConnectionStringBuilderConverter.
  /// Twin of 009's System.Data.CData.OData.CandidateValueAttribute.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=false)]
  public sealed class CandidateValueAttribute : Attribute {
    private string _value;
    public string Value {
      get {
        return this._value;
      }
    }

    public CandidateValueAttribute(string value) {
      this._value = value;
    }
  }
}

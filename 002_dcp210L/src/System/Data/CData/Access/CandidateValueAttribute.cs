using System;
using System.Data.CData.Access;

namespace System.Data.CData.Access {
  /// <include file='AccessDataAdapter.xml' path='docs/class[@name="CandidateValueAttribute"]/*'/>
  /// <remarks>
  ///   The <see cref="CandidateValueAttribute"/> specifies the candidate values of a connection 
  ///   property in the <see cref="AccessConnectionStringBuilder"/> designer.
  /// </remarks>
  [AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=false)]
  public sealed class CandidateValueAttribute : Attribute {
    /// <summary>
    /// Comma-separated list of choices, split by AccessConnectionStringBuilderConverter.
    /// </summary>
    private string _value;
    /// <include file='AccessDataAdapter.xml' path='docs/property[@name="CandidateValueAttribute.Value"]/*'/>
    public string Value {
      get {
        return this._value;
      }
    }

    /// <include file='AccessDataAdapter.xml' path='docs/method[@name="CandidateValueAttribute.CandidateValueAttribute"]/*' />
    public CandidateValueAttribute(string value) {
      this._value = value;
    }
  }
}

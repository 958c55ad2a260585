using System;
using System.ComponentModel;
using System.Globalization;

namespace System.Data.CData.Xero {
  /// <summary>
  /// Converts connection-property values to and from strings for the design surface, and offers
  /// the choices of a property's CandidateValueAttribute as its standard values.
  /// Twin of 009's System.Data.CData.OData connection-string builder converter.
  /// </summary>
  public class XeroConnectionStringBuilderConverter : TypeConverter {
    public override bool CanConvertTo(ITypeDescriptorContext context, global::System.Type destType) {
      return true;
    }
    public override bool CanConvertFrom(ITypeDescriptorContext context, global::System.Type srcType) {
      return true;
    }
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, global::System.Type destType) {
      return value as string;
    }
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
      return value as string;
    }
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      CandidateValueAttribute candidates = (CandidateValueAttribute) context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
      if (candidates != null) {
        return new StandardValuesCollection(candidates.Value.Split(new char[]{','}));
      }
      return base.GetStandardValues(context);
    }
  }
}

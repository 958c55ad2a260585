using System;
using System.ComponentModel;

namespace System.Data.CData.AzureDevOps {
  /// <summary>
  /// Passes property values through as plain strings and offers a drop-down of fixed choices
  /// when the property carries CandidateValueAttribute.
  /// </summary>
  public class AzureDevOpsConnectionStringBuilderConverter : TypeConverter {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
      return true;
    }

    public override object ConvertTo(ITypeDescriptorContext context, Globalization.CultureInfo culture, object value, Type destType) {
      // A value that is not a string converts to null instead of throwing.
      return value as string;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, Globalization.CultureInfo culture, object value) {
      return value as string;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      // Needs a non-null context with a PropertyDescriptor. A null context throws here.
      CandidateValueAttribute attribute = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
      if (attribute != null) {
        // Splits on commas exactly as written, so spaces are kept: "a, b" offers "a" and " b".
        return new StandardValuesCollection(attribute.Value.Split(new char[] { ',' }));
      }
      return base.GetStandardValues(context);
    }
  }
}

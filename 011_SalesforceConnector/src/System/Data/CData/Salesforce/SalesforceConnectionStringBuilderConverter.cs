using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;

namespace System.Data.CData.Salesforce {
  /// <summary>
  /// Passes property values through as plain strings. Offers a drop-down of fixed choices when the
  /// property carries CandidateValueAttribute.
  /// </summary>
  public class SalesforceConnectionStringBuilderConverter : ComponentModel.TypeConverter {

    /// <summary>
    /// Reports every conversion as possible; the Convert methods below only ever cast to string.
    /// </summary>
    public override bool CanConvertTo(ComponentModel.ITypeDescriptorContext context, Type destType) {
      return true;
    }

    public override bool CanConvertFrom(ComponentModel.ITypeDescriptorContext context, Type srcType) {
      return true;
    }

    public override object ConvertTo(ComponentModel.ITypeDescriptorContext context, Globalization.CultureInfo culture,
        object value, Type destType) {
      // A value that is not already a string comes back as null rather than formatted, e.g. an int
      // 5 yields null.
      return value as string;
    }

    public override object ConvertFrom(ComponentModel.ITypeDescriptorContext context, Globalization.CultureInfo culture,
        object value) {
      return value as string;
    }

    public override bool GetStandardValuesSupported(ComponentModel.ITypeDescriptorContext context) {
      return true;
    }

    public override ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(
        ComponentModel.ITypeDescriptorContext context) {
      // Needs a non-null context with a PropertyDescriptor; both are dereferenced without a check.
      CandidateValueAttribute attribute = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
      if (attribute != null) {
        string candidateValue = attribute.Value;
        // Splits on bare commas with no trimming. "A, B" gives "A" and " B", and "A,,B" gives
        // three entries, one of them empty.
        return new ComponentModel.TypeConverter.StandardValuesCollection(candidateValue.Split(new char[] { ',' }));
      }
      // Properties without the attribute get the base result, which has no standard values.
      return base.GetStandardValues(context);
    }

  }
}

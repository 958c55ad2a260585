using System.ComponentModel;

namespace System.Data.CData.HubSpot {
  /// <summary>Offers a property's CandidateValueAttribute choices as its standard values.</summary>
  public class HubSpotConnectionStringBuilderConverter : TypeConverter {
    /// <summary>
    /// Conversions are claimed for every type, but only strings pass through ConvertTo and
    /// ConvertFrom. Any other value becomes null.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
      return true;
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
      return true;
    }

    public override object ConvertTo(ITypeDescriptorContext context, Globalization.CultureInfo culture, object value, Type destType) {
      return value as string;
    }

    public override object ConvertFrom(ITypeDescriptorContext context, Globalization.CultureInfo culture, object value) {
      return value as string;
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      // The attribute holds a comma-separated list, so "A,B,C" gives three choices, and spaces
      // stay part of each item. Without the attribute, the base class supplies the values.
      CandidateValueAttribute attribute = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
      if (attribute != null)
        return new StandardValuesCollection(attribute.Value.Split(','));
      return base.GetStandardValues(context);
    }
  }
}

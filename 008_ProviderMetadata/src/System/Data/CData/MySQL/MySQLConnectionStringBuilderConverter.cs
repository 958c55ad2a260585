using System;
using System.ComponentModel;
using System.Globalization;

namespace System.Data.CData.MySQL {
  public class MySQLConnectionStringBuilderConverter : TypeConverter
  {
		/// <summary>
		/// Claims every conversion in both directions so the property grid treats the value as
		/// plain text.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
      return true;
    }
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
      return true;
    }

		/// <summary>
		/// Any value that is not a string becomes null rather than raising an error.
		/// </summary>
		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destType)
		{
      return value as String;
    }
    public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value) {
      return value as String;
    }
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      return true;
    }
    /// <summary>
    /// Candidate values come from a comma-separated CandidateValueAttribute on the property, so
    /// "A,B,C" yields three dropdown entries; without that attribute the base behaviour applies.
    /// </summary>
    public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Assumes a property context; a null context or PropertyDescriptor would throw here.
			CandidateValueAttribute attribute = (CandidateValueAttribute)(context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)]);
			if (attribute != null) {
        string value = attribute.Value;
        return new StandardValuesCollection(value.Split(new char[] { ',' }));
      }
      return base.GetStandardValues(context);
    }
  }
}

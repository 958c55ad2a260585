/*
 * Supplies a property grid drop-down for connection-string properties. A property that carries a
 * CandidateValueAttribute gets its comma-separated candidates as standard values. Conversions in
 * both directions pass strings through unchanged and turn any other value into null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Data.CData.Access;

namespace System.Data.CData.Access {
  /// <include file='AccessConnectionStringBuilder.xml' path='docs/class[@name="AccessConnectionStringBuilderConverter"]/*'/>
  /// <remarks>
  ///   The <see cref="AccessConnectionStringBuilderConverter"/> class
  ///   converts <see cref="Boolean"/> values to and from <see cref="String"/>
  ///   values for the design surface.
  /// </remarks>
  public class AccessConnectionStringBuilderConverter : TypeConverter {
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="AccessConnectionStringBuilderConverter.CanConvertTo"]/*'/>
    public override bool CanConvertTo(ITypeDescriptorContext context, global::System.Type destType) {
      // Every destination and source type is reported as convertible, so the grid never rejects a
      // type before calling ConvertTo or ConvertFrom.
      return true;
    }
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="AccessConnectionStringBuilderConverter.CanConvertFrom"]/*'/>
    public override bool CanConvertFrom(ITypeDescriptorContext context, global::System.Type srcType) {
      return true;
    }
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="AccessConnectionStringBuilderConverter.ConvertTo"]/*'/>
    public override object ConvertTo(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, global::System.Type destType) {
      // Returns the value only when it is already a string; anything else, including a Boolean
      // true, becomes null, and culture and destType are ignored.
      return value as string;
    }
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="AccessConnectionStringBuilderConverter.ConvertFrom"]/*'/>
    public override object ConvertFrom(ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value) {
      // Same pass-through as ConvertTo: a string comes back unchanged and every other input yields
      // null.
      return value as string;
    }

    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="AccessConnectionStringBuilderConverter.GetStandardValuesSupported"]/*'/>
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
      // Returning true makes the grid ask GetStandardValues for a list on each property using this
      // converter, even on properties that have no candidates.
      return true;
    }
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="AccessConnectionStringBuilderConverter.GetStandardValues"]/*'/>
    public override global::System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
      global::System.Data.CData.Access.CandidateValueAttribute candidates;
      string values;
      global::System.ComponentModel.TypeConverter.StandardValuesCollection result;
      // The attribute is read from the property being edited, so the context and its
      // PropertyDescriptor have to be present; a property without the attribute falls back to the
      // base list.
      candidates = (global::System.Data.CData.Access.CandidateValueAttribute) context.PropertyDescriptor.Attributes[typeof(global::System.Data.CData.Access.CandidateValueAttribute)];
      if (candidates != null) {
        values = candidates.Value;
        // Splits on commas only, with no trimming: a candidate string "Auto,On, Off" yields the
        // three entries "Auto", "On" and " Off".
        result = new global::System.ComponentModel.TypeConverter.StandardValuesCollection(values.Split(new char[]{','}));
      } else {
        result = base.GetStandardValues(context);
      }
      return result;
    }
  }
}

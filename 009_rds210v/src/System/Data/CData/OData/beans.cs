/*
 * Backs the property-grid view of the connection string builder. One converter passes strings
 * through and fills drop-downs from a property's CandidateValueAttribute. The other orders
 * expandable properties by the settings list, which it reads once and caches, unless the grid
 * already sorts alphabetically.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;

namespace System.Data.CData.OData {
  /** {@inheritDoc} */
  public partial class ODataConnectionStringBuilder : Common.DbConnectionStringBuilder {
    /// <summary>
    /// Pattern for one or more whitespace characters, created once and shared by every builder.
    /// </summary>
    private static Text.RegularExpressions.Regex regex = new Text.RegularExpressions.Regex("\\s+");
  }

  public class ODataConnectionStringBuilderConverter : ComponentModel.TypeConverter {

    /// <summary>
    /// Any type is accepted, but ConvertTo and ConvertFrom only pass strings through: value as
    /// string gives null for anything else, so an int 5 becomes null.
    /// </summary>
    public override bool CanConvertTo(ComponentModel.ITypeDescriptorContext context, Type destType) {
      return true;
    }

    public override bool CanConvertFrom(ComponentModel.ITypeDescriptorContext context, Type srcType) {
      return true;
    }

    public override object ConvertTo(ComponentModel.ITypeDescriptorContext context, Globalization.CultureInfo culture,
        object value, Type destType) {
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
      // context and its PropertyDescriptor are used unchecked and must be present; the indexer
      // gives null when the property has no CandidateValueAttribute, and the base collection is
      // returned instead.
      CandidateValueAttribute attribute = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
      if (attribute != null) {
        string candidateValue = attribute.Value;
        // Split keeps spaces and empty entries: "a, b," yields "a", " b" and "".
        return new ComponentModel.TypeConverter.StandardValuesCollection(candidateValue.Split(new char[] { ',' }));
      }
      return base.GetStandardValues(context);
    }

  }

  public class ODataConnectionStringBuilderPropertySorter : ComponentModel.ExpandableObjectConverter {

    private static string[] PROPERTIES = null;
    private static string[] GetStoredProperties() {
      // Filled on first call and reused afterwards; names keep the order the settings reader
      // returns.
      if (PROPERTIES == null) {
        rds210v.CatalogueSetting[] settings = rds210v.AdoSettingsReader.GetSettings(null);
        string[] propertyNames = new string[settings.Length];
        for (int i = 0; i < propertyNames.Length; i++) {
          propertyNames[i] = settings[i].Name;
        }
        PROPERTIES = propertyNames;
      }
      return PROPERTIES;
    }

    public override bool GetPropertiesSupported(ComponentModel.ITypeDescriptorContext context) {
      return true;
    }

    public override ComponentModel.PropertyDescriptorCollection GetProperties(ComponentModel.ITypeDescriptorContext context,
        object value, Attribute[] attributes) {

      ComponentModel.PropertyDescriptorCollection pds = ComponentModel.TypeDescriptor.GetProperties(value, attributes);

      // return sorted properties
      Windows.Forms.Control ctrl = context.GetService(typeof(IWindowsFormsEditorService)) as Windows.Forms.Control;
      // An alphabetical grid sorts on its own, so the unsorted collection is returned. Otherwise,
      // including when the editor service is not a Control, properties are sorted with the listed
      // names first in list order and the rest after them.
      if (ctrl != null && ctrl.Parent is Windows.Forms.PropertyGrid && ((Windows.Forms.PropertyGrid)ctrl.Parent).PropertySort == Windows.Forms.PropertySort.Alphabetical) {
        return pds;
      }
      return pds.Sort(GetStoredProperties());
    }
  }
}

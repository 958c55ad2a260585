/*
 * Design-time support for editing the REST connection string builder in a property grid. A
 * converter offers comma-separated choices taken from a CandidateValueAttribute on the edited
 * property. Another converter lists properties in the connection's declared order unless the grid
 * is set to alphabetical. Two modal editors fill a property from a file or folder dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Security.Permissions;
using System.IO;


using System.Data.CData.REST;

namespace System.Data.CData.REST {
    public partial class RESTConnectionStringBuilder : DbConnectionStringBuilder {
        private static Regex regex = new Regex("\\s+");
    }

    /// <summary>
    /// Every conversion is reported as possible and both directions return the value cast with "as
    /// string", so a non-string value converts to null.
    /// </summary>
    public class RESTConnectionStringBuilderConverter : TypeConverter
    {
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
        return true;
      }

      public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
        return true;
      }

      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
        return (value as string);
      }

      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
        return (value as string);
      }

      public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
        return true;
      }

      public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
        // The attribute is read from the property currently being edited, so each property can
        // carry its own list of choices.
        CandidateValueAttribute att = (CandidateValueAttribute)context.PropertyDescriptor.Attributes[typeof(CandidateValueAttribute)];
        if (att != null) {
          string val = att.Value;
          // The value is split on commas without trimming, e.g. "Auto,Manual" gives "Auto" and
          // "Manual", while "Auto, Manual" gives "Auto" and " Manual".
          return new StandardValuesCollection(val.Split(new Char[] {','}));
        }
        else {
          return base.GetStandardValues(context);
        }
      }
    }

    public class RESTConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
      /// <summary>
      /// Property names cached on first use and reused for every later sort.
      /// </summary>
      private static string[] PROPERTIES = null;

      public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
        return true;
      }

      public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
        PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);

        System.Windows.Forms.Control ctrl = context.GetService(typeof(System.Windows.Forms.Design.IWindowsFormsEditorService)) as System.Windows.Forms.Control;
        // In alphabetical mode the collection is returned unsorted and the grid orders it itself;
        // in categorized mode it is sorted by the stored names.
        if (ctrl != null && ctrl.Parent is System.Windows.Forms.PropertyGrid && ((System.Windows.Forms.PropertyGrid)ctrl.Parent).PropertySort == System.Windows.Forms.PropertySort.Alphabetical) {
          return pdc;
        }
        return pdc.Sort(GetStoredProperties());
      }

      private static string[] GetStoredProperties() {
        if (PROPERTIES == null) {
          // The order of the names here is the order in which the grid shows the properties.
          SharePointConnector.StoredProperty[] pi = SharePointConnector.ConnectionInfo.GetConnectionProperties((string)null);
          string[] info = new string[pi.Length];

          for (int i = 0; i < info.Length; i++) {
            info[i] = pi[i].Name;
          }
          PROPERTIES = info;
        }
        return PROPERTIES;
      }
    }

    public class FileSelector : System.Drawing.Design.UITypeEditor
    {
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
        return UITypeEditorEditStyle.Modal;
      }

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
      {
        System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
        // Do not check for File Existence
        ofd.CheckFileExists = false;
        // Runs synchronously; it returns only after the user closes the dialog.
        System.Windows.Forms.DialogResult result = ofd.ShowDialog();
        if (result == System.Windows.Forms.DialogResult.OK) {
          return ofd.FileName;
        }
        else {
          // On cancel the original value is returned, so the property keeps its previous setting.
          return value;
        }
      }
    }

    public class FolderSelector : System.Drawing.Design.UITypeEditor
    {
      public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
        return UITypeEditorEditStyle.Modal;
      }

      public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
      {
        System.Windows.Forms.FolderBrowserDialog ofd = new System.Windows.Forms.FolderBrowserDialog();
        System.Windows.Forms.DialogResult result = ofd.ShowDialog();

        if (result == System.Windows.Forms.DialogResult.OK) {
          return ofd.SelectedPath;
        }
        else {
          // As with the file picker, cancelling leaves the existing value unchanged.
          return value;
        }
      }
    }

    /// <summary>
    /// At most one instance per property and not inherited; GetStandardValues looks it up by type
    /// on the edited property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=false)]
    public sealed class CandidateValueAttribute : Attribute
    {
      private string _value;

      public string Value {
        get { return _value; }
      }

      public CandidateValueAttribute(string value) {
        _value = value;
      }
    }

    /// <summary>
    /// Carries only one integer, settable as the named argument NamedInt.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=false)]
    public sealed class MyBrowsableAttribute : Attribute
    {
      private int namedInt;

      public int NamedInt { get { return namedInt; } set { namedInt = value; } }
    }
}

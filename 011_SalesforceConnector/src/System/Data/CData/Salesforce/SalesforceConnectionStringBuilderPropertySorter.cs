using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms.Design;

namespace System.Data.CData.Salesforce {
  /// <summary>
  /// Orders connection properties by the stored name list, except when the hosting grid is in
  /// alphabetical mode.
  /// </summary>
  public class SalesforceConnectionStringBuilderPropertySorter : ComponentModel.ExpandableObjectConverter {

    /// <summary>
    /// Filled lazily without a lock, so racing first calls may each build and assign the array.
    /// </summary>
    private static string[] PROPERTIES = null;
    private static string[] GetStoredProperties() {
      if (PROPERTIES == null) {
        // The provider's setting catalog holds 16 strings per setting, the name first.
        string[] settings = new global::SalesforceConnector.SalesforceSettings().GetSettingsMetadata();
        string[] propertyNames = new string[settings.Length / 16];
        for (int i = 0; i < propertyNames.Length; i++) {
          // The array keeps the order in which the settings are listed; Sort uses that order for
          // display.
          propertyNames[i] = settings[i * 16];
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
      // Respects an alphabetical order the user chose in the grid. Any other host, or a
      // categorized grid, always gets the stored order.
      if (ctrl != null && ctrl.Parent is Windows.Forms.PropertyGrid && ((Windows.Forms.PropertyGrid)ctrl.Parent).PropertySort == Windows.Forms.PropertySort.Alphabetical) {
        return pds;
      }
      // Names in the list come first, in list order; any remaining properties follow in the
      // collection's default order.
      return pds.Sort(GetStoredProperties());
    }
  }
}

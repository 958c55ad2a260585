using System;
using System.ComponentModel;
using System.Windows.Forms.Design;

namespace System.Data.CData.AzureDevOps {
  /// <summary>
  /// Orders connection properties as the property catalogue lists them, except when the hosting
  /// grid is in alphabetical mode.
  /// </summary>
  public class AzureDevOpsConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
    private static string[] PROPERTIES = null;

    private static string[] GetStoredProperties() {
      // Built on first use and cached in a static. Concurrent first calls may each build it, and
      // the last assignment wins.
      if (PROPERTIES == null) {
        // 19 slots per property, the name first (see ConnectionPropertyCatalog).
        string[] table = new DevOpsConnector.ConnectionPropertyCatalog().GetConnectionProperties();
        // A table length that is not a multiple of 19 drops the partial last entry: 40 slots give
        // 2 names.
        string[] names = new string[table.Length / 19];
        for (int i = 0; i < names.Length; i++) {
          names[i] = table[i * 19];
        }
        PROPERTIES = names;
      }
      return PROPERTIES;
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
      PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(value, attributes);
      Windows.Forms.Control ctrl = context == null ? null : context.GetService(typeof(IWindowsFormsEditorService)) as Windows.Forms.Control;
      // In alphabetical mode the grid's own order is left untouched.
      if (ctrl != null && ctrl.Parent is Windows.Forms.PropertyGrid && ((Windows.Forms.PropertyGrid)ctrl.Parent).PropertySort == Windows.Forms.PropertySort.Alphabetical) {
        return pds;
      }
      // The named properties come first, in catalogue order. Properties missing from the catalogue
      // come after them.
      return pds.Sort(GetStoredProperties());
    }
  }
}

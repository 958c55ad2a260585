using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// Orders the builder's properties by the connection-property table (key names, every 16th
  /// string), except when the hosting grid is in alphabetical mode.
  /// </summary>
  public class HubSpotConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
    /// <summary>
    /// Built on the first call and kept for the life of the process.
    /// </summary>
    private static string[] properties;

    private static string[] GetStoredProperties() {
      if (properties == null) {
        string[] table = new dho210N.ConnectionPropertyList().fU();
        List<string> names = new List<string>();
        // Each property takes 16 strings, with its key name first. A trailing group shorter than
        // 16 is skipped. For example, 40 strings give names from indices 0 and 16.
        for (int i = 0; i + 15 < table.Length; i += 16)
          names.Add(table[i]);
        properties = names.ToArray();
      }
      return properties;
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
      PropertyDescriptorCollection pds = TypeDescriptor.GetProperties(value, attributes);
      // Alphabetical mode is detected only when the editor service is a control whose parent is a
      // PropertyGrid. In every other case the stored order applies.
      Control ctrl = context == null ? null : context.GetService(typeof(IWindowsFormsEditorService)) as Control;
      if (ctrl != null && ctrl.Parent is PropertyGrid && ((PropertyGrid)ctrl.Parent).PropertySort == PropertySort.Alphabetical)
        return pds;
      return pds.Sort(GetStoredProperties());
    }
  }
}

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Cluster.Failover;

namespace System.Data.CData.Xero {
  /// <summary>
  /// Sorts properties on the PropertyGrid in their native connection-property order unless the
  /// grid sorts alphabetically. Twin of 009's System.Data.CData.OData property sorter.
  /// </summary>
  public class XeroConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
    private static string[] PROPERTIES = null;

    public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
      return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
      Control controlInstance = context == null ? null : context.GetService(typeof(IWindowsFormsEditorService)) as Control;
      if (controlInstance != null && controlInstance.Parent is PropertyGrid && ((PropertyGrid)controlInstance.Parent).PropertySort == PropertySort.Alphabetical) {
        return properties;
      }
      return properties.Sort(GetStoredProperties());
    }

    /// <summary>
    /// The display order is the order of the connection-property table: slot 0 of each 16-slot
    /// record holds the property name, and the builder's properties carry it without spaces.
    /// </summary>
    private static string[] GetStoredProperties() {
      if (PROPERTIES == null) {
        string[] metadata = new XeroConnectionPropertyCatalog().GetPropertyMetadata();
        string[] names = new string[metadata.Length / 16];
        for (int i = 0; i < names.Length; i++) {
          names[i] = metadata[i * 16];
        }
        return PROPERTIES = names;
      }
      return PROPERTIES;
    }
  }
}

/*
 * Supplies the expandable property list for a connection-string object in a property grid. The
 * list is ordered to match the provider's connection-property list unless the hosting grid is in
 * alphabetical mode. The name order is built once from ConnectionProperties and cached in a static
 * array shared by every instance.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using dcp210L;

namespace System.Data.CData.Access {
  /// <include file='AccessConnectionStringBuilder.xml' path='docs/class[@name="AccessConnectionStringBuilderPropertySorter"]/*'/>
  /// <remarks>
  ///   The <see cref="AccessConnectionStringBuilderPropertySorter"/> class
  ///   sorts properties on the PropertyGrid according to their native order
  ///   unless the grid sorts alphabetically.
  /// </remarks>
  public class AccessConnectionStringBuilderPropertySorter : ExpandableObjectConverter {
    /// <summary>
    /// Null until GetStoredProperties first runs; after that it holds the names in provider order
    /// and is never rebuilt.
    /// </summary>
    private static string[] PROPERTIES = null;
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="AccessConnectionStringBuilderPropertySorter.GetPropertiesSupported(ITypeDescriptorContext)"]/*'/>
    public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
      return true;
    }

    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="AccessConnectionStringBuilderPropertySorter.GetProperties(ITypeDescriptorContext,object,Attribute[])"]/*'/>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
      PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
      Control controlInstance = context.GetService(typeof(IWindowsFormsEditorService)) as Control;
      // The grid's mode is consulted only when the editor service is itself a Control parented by
      // a PropertyGrid; in every other case, including a missing service, the list is sorted.
      if (controlInstance != null && controlInstance.Parent is PropertyGrid && ((PropertyGrid)controlInstance.Parent).PropertySort == PropertySort.Alphabetical) {
        return properties;
      }
      // Names in the stored array come first, in the array's order; descriptors whose names are
      // not in it still appear after them.
      return properties.Sort(GetStoredProperties());
    }
    private static string[] GetStoredProperties() {
      if (PROPERTIES == null) {
        // Only the Name of each returned connection property is kept, in the order the array gives
        // them, so that array order becomes the display order.
        ConnectionProperty[] connectionProperties = ConnectionProperties.GetProperties((string)null);
        string[] names = new string[connectionProperties.Length];
        for (int i = 0; i < names.Length; i++) {
          names[i] = connectionProperties[i].Name;
        }
        return PROPERTIES = names;
      }
      return PROPERTIES;
    }
  }
}

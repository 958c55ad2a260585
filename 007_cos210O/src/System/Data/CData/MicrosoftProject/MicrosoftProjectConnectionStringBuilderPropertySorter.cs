/*
 * Orders the properties an expandable object shows in a property grid. It fetches the object's
 * properties and, unless the grid is set to alphabetical sort, reorders them by a name list that
 * is built once and then cached in a static field for every later call.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.MicrosoftProject {
	public class MicrosoftProjectConnectionStringBuilderPropertySorter : ExpandableObjectConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(value, attributes);
			// The editor service is tested as a Control whose parent is a PropertyGrid; if either
			// check fails, the stored order is applied.
			Control control = context.GetService(typeof(IWindowsFormsEditorService)) as Control;
			if (((control != null) && control.Parent is PropertyGrid) && ((PropertyGrid)control.Parent).PropertySort == PropertySort.Alphabetical) return propertyCollection;
      // Names in the stored list come first, in list order; properties not in the list follow in
      // alphabetical order.
      return propertyCollection.Sort(GetStoredProperties());
    }
    /// <summary>
    /// Null until the first sort; after that, all instances share the same array.
    /// </summary>
    private static string[] PROPERTIES = null;
    private static string[] GetStoredProperties() {
      if (PROPERTIES == null) {
        // Builds the sort order from the names of the properties returned by ProjectDataConnectionBase.p, in the order
        // they come back.
        cos210O.qU[] properties = cos210O.ProjectDataConnectionBase.p(null);
        string[] names = new string[properties.Length];
        for (int i = 0; i < names.Length; i++) {
          names[i] = properties[i].Q;
        }
        PROPERTIES = names;
      }
      return PROPERTIES;
    }
  }
}

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.MySQL {
	public class MySQLConnectionStringBuilderPropertySorter : ExpandableObjectConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}
		/// <summary>
		/// Keeps the stored property order unless the hosting grid is set to alphabetical sort, in
		/// which case the grid's own order is left alone.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
			PropertyDescriptorCollection propertyCollection = TypeDescriptor.GetProperties(value, attributes);
			// The editor service is only a Control when hosted inside a grid; otherwise the stored
			// order is used.
			Control control = context.GetService(typeof(IWindowsFormsEditorService)) as Control;
			if (((control != null) && control.Parent is PropertyGrid) && ((PropertyGrid)control.Parent).PropertySort == PropertySort.Alphabetical) return propertyCollection;
      return propertyCollection.Sort(GetStoredProperties());
    }
    /// <summary>
    /// Cached once per process; concurrent first calls may each build the array, which gives the
    /// same result.
    /// </summary>
    private static string[] PROPERTIES = null;
    private static string[] GetStoredProperties() {
      if (PROPERTIES == null) {
        // Builds the sort order from the property table of the provider: the name is the first of
        // the 16 strings of each row, in table order.
        string[] table = new ProviderMetadata.MySqlConnectionProperties().GetPropertyDescriptors();
        string[] names = new string[table.Length / 16];
        for (int i = 0; i < names.Length; i++) {
          names[i] = table[i * 16];
        }
        PROPERTIES = names;
      }
      return PROPERTIES;
    }
  }
}

using System;
using System.Text.RegularExpressions;
using SharePointDataProvider;
using System.Data.Common;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.SharePoint
{
	/// <summary>
	/// The SharePointConnectionStringBuilder provides a simple mechanism for creating and managing the contents of SharePoint connection strings used by the 
	/// SharePointConnection class. 
	/// 
	/// The underlying SharePointConnection supports a variety of properties that control connection behavior, such as authentication, connection state reusability, 
	/// pooling, and transaction support.
	/// </summary>
	public partial class SharePointConnectionStringBuilder : DbConnectionStringBuilder
	{
		/// <summary>
		/// A single shared instance serves every builder; Regex matching does not change the
		/// instance's state.
		/// </summary>
		private static Regex regex = new Regex(@"\s+");
	}

	/// <summary>
	/// This class allows the SharePointConnectionStringBuilder to be displayed in the PropertyGrid.
	/// </summary>
	public class SharePointConnectionStringBuilderConverter : TypeConverter
	{
		/// <summary>
		/// Returns whether this converter can convert an object to the given destination type using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="destType">A Type that represents the type you want to convert to.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			// Every type is accepted, so the grid never refuses a conversion. The actual
			// conversions only pass strings through.
			return true;
		}

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="srcType">A Type that represents the type you want to convert from.</param>
		/// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
		{
			return true;
		}

		/// <summary>
		/// Converts the given object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The object to convert.</param>
		/// <param name="destType">The type to convert the object to.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
		{
			// Non-string values become null instead of being formatted. The destination type and
			// culture are ignored.
			return (value as string);
		}

		/// <summary>
		/// Converts the given value object to the type of this converter, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The Object to convert.</param>
		/// <returns>An Object that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			// The same pass-through applies here: anything that is not a string converts to null.
			return (value as string);
		}

		/// <summary>
		/// Returns whether this object supports a standard set of values that can be picked from a list, using the specified context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <returns>true if TypeConverter.GetStandardValues should be called to find a common set of values the object supports; otherwise, false.</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Standard values are claimed for every property, but only properties marked with
			// CandidateValueAttribute get a list.
			return true;
		}

		/// <summary>
		///  Returns a collection of standard values for the data type this type converter is designed for when provided with a format context.
		/// </summary>
		/// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
		/// <returns>A TypeConverter.StandardValuesCollection that holds a standard set of valid values, or null if the data type does not support a standard set of values.</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{

			// context and its PropertyDescriptor must be non-null. Indexing Attributes by type
			// returns null when the attribute is absent.
			var attribute = (CandidateValueAttribute) context.PropertyDescriptor.Attributes[typeof (CandidateValueAttribute)];
			if(attribute != null)
			{
				var candidateValue = attribute.Value;
				// The string is split on commas without trimming, so "A, B" yields "A" and " B".
				return new StandardValuesCollection(candidateValue.Split(','));
			}
			// Without the attribute, the base converter supplies the result, which is null for a
			// plain TypeConverter.
			return base.GetStandardValues(context);
		}
	}
	
	/// <summary>
	/// This class orders the properties by the provider's property list unless the PropertyGrid sorts them alphabetically.
	/// </summary>
	public class SharePointConnectionStringBuilderPropertySorter : ExpandableObjectConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
			Control control = context.GetService(typeof(IWindowsFormsEditorService)) as Control;
			// An alphabetical sort chosen in a hosting PropertyGrid is respected. Otherwise,
			// including when no editor service is available, the provider's property order is
			// applied.
			if (control != null && control.Parent is PropertyGrid)
				if (((PropertyGrid) control.Parent).PropertySort == PropertySort.Alphabetical)
					return properties;
			// Properties named in the list come first, in list order. Any others follow
			// alphabetically.
			return properties.Sort(GetStoredProperties());
		}

        private static string[] PROPERTIES = null;

		/// <summary>
		/// The order is built on first use and cached in a static for every later call.
		/// </summary>
		private static string[] GetStoredProperties()
		{
			if(PROPERTIES == null)
			{
                PropertyEntry[] properties = SchemaProvider.d(null);
                // One name per entry, in the order the entries are returned.
                string[] temp = new string[properties.Length];
                for (int i = 0; i < temp.Length; ++i)
                {
                    temp[i] = properties[i].d;
                }
                PROPERTIES = temp;
				
			}
			return PROPERTIES;
		}
	}


	/// <summary>
	/// FileSelector editor.
	/// </summary>
	public class FileSelector : UITypeEditor
	{
		/// <summary>
		/// GetEditStyle.
		/// </summary>
		/// <param name="context">context</param>
		/// <returns>UITypeEditorEditStyle</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Edit value
		/// </summary>
		/// <param name="context">context</param>
		/// <param name="provider">provider</param>
		/// <param name="value">value</param>
		/// <returns>object</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			OpenFileDialog ofd = new OpenFileDialog();
			// The user may name a file that does not exist yet.
			ofd.CheckFileExists = false;
			DialogResult ret = ofd.ShowDialog();
			if (ret == DialogResult.OK)
			{
				return ofd.FileName;
			}
			// Cancelling the dialog keeps the current value.
			return value;
		}
	}

	/// <summary>
	/// FolderSelector editor.
	/// </summary>
	public class FolderSelector : UITypeEditor
	{
		/// <summary>
		/// GetEditStyle.
		/// </summary>
		/// <param name="context">context</param>
		/// <returns>UITypeEditorEditStyle</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Edit value
		/// </summary>
		/// <param name="context">context</param>
		/// <param name="provider">provider</param>
		/// <param name="value">value</param>
		/// <returns>object</returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			FolderBrowserDialog ofd = new FolderBrowserDialog();
			DialogResult ret = ofd.ShowDialog();
			if (ret == DialogResult.OK)
			{
				return ofd.SelectedPath;
			}
			// Cancelling the dialog keeps the current value.
			return value;
		}
	}

	/// <summary>
	/// You can give the component property a CandidateValue to specify the value that the user assigns to the property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class CandidateValueAttribute : Attribute
	{
        string _value;
        /// <summary>
        /// The value is a comma-separated list of choices, consumed by GetStandardValues in the
        /// converter above.
        /// </summary>
        public CandidateValueAttribute(string value)
        {
            _value = value;
        } 
		
        public string Value 
        {
			get 
			{ 
				return _value; 
			} 
		}
	} 

	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public sealed class MyBrowsableAttribute : Attribute
	{
		private int namedInt;
		/// <summary>
		/// Carries only an integer; NamedInt is 0 unless set in the attribute usage.
		/// </summary>
		public MyBrowsableAttribute()
			: base()
		{
		}

		public int NamedInt
		{
			get
			{
				return namedInt;
			}
			set
			{
				namedInt = value;
			}
		}
	}
}

using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace DevOpsConnector {
	/// <summary>
	/// The modal editor behind the About property of the connection string builder.
	/// </summary>
	public class TypeEditorBase : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Shows the about box with the value; it changes nothing, so the value comes back as it was.
		/// </summary>
		public object EditValue(int kind, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			System.Windows.Forms.MessageBox.Show(Convert.ToString(value), "About");
			return value;
		}
	}
}

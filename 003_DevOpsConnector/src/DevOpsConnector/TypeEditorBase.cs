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
		/// The about box changes nothing, so the value comes back as it was.
		/// </summary>
		public object EditValue(int kind, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			return value;
		}
	}
}

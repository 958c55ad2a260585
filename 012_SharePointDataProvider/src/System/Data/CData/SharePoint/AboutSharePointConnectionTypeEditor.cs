using System.ComponentModel;
using System.Drawing.Design;

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// The designer editor of the About property: shown as a read-only value, with no dialog.
	/// </summary>
	public class AboutSharePointConnectionTypeEditor : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.None;
		}
	}
}

using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace System.Data.CData.MySQL
{
  public class FolderSelector : System.Drawing.Design.UITypeEditor
  {
		/// <summary>
		/// Modal style makes the grid show an ellipsis button that opens the folder dialog.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
    }

		/// <summary>
		/// Returns the chosen folder path, or the unchanged value if the dialog is cancelled.
		/// </summary>
		public override Object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, Object value)
		{
			System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();
      if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
        return fbd.SelectedPath;
      }
      else {
        return value;
      }
    }
  }
}

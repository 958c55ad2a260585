using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace System.Data.CData.MySQL {
  public class FileSelector : System.Drawing.Design.UITypeEditor
  {
		/// <summary>
		/// Modal style makes the grid show an ellipsis button that opens the dialog.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
    }

    /// <summary>
    /// Cancelling the dialog keeps the existing value unchanged.
    /// </summary>
    public override Object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, Object value) {
      System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
      // Lets a path to a file that does not exist yet be chosen.
      ofd.CheckFileExists = false;
      if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
        return ofd.FileName;
      }
      else {
        return value;
      }
    }
  }
}

using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Salesforce {


  /// <summary>
  /// Modal editor that fills a property with a path picked in OpenFileDialog.
  /// </summary>
  public class FileSelector : System.Drawing.Design.UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ComponentModel.ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider,
        object value) {
      OpenFileDialog fd = new OpenFileDialog();
      // Lets the user name a file that does not exist yet.
      fd.CheckFileExists = false;
      DialogResult result = fd.ShowDialog();
      // Cancel or close keeps the previous value unchanged.
      return result == DialogResult.OK ? fd.FileName : value;
    }
  }
}

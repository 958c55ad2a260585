using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Salesforce {
  /// <summary>
  /// Modal editor that fills a property with a folder picked in FolderBrowserDialog.
  /// </summary>
  public class FolderSelector : System.Drawing.Design.UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ComponentModel.ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider,
        object value) {
      FolderBrowserDialog fd = new FolderBrowserDialog();
      DialogResult result = fd.ShowDialog();
      // Cancel or close keeps the previous value unchanged.
      return result == DialogResult.OK ? fd.SelectedPath : value;
    }
  }
}

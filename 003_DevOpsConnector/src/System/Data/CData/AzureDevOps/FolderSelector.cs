using System;
using System.Drawing.Design;
using System.Windows.Forms;

namespace System.Data.CData.AzureDevOps {
  /// <summary>
  /// Modal editor that fills a property with a folder picked in FolderBrowserDialog.
  /// </summary>
  public class FolderSelector : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ComponentModel.ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
      FolderBrowserDialog fd = new FolderBrowserDialog();
      return fd.ShowDialog() == DialogResult.OK ? fd.SelectedPath : value;
    }
  }
}

using System;
using System.Drawing.Design;
using System.Windows.Forms;

namespace System.Data.CData.AzureDevOps {
  /// <summary>
  /// Modal editor that fills a property with a path picked in OpenFileDialog.
  /// </summary>
  public class FileSelector : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ComponentModel.ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
      OpenFileDialog fd = new OpenFileDialog();
      fd.CheckFileExists = false;
      return fd.ShowDialog() == DialogResult.OK ? fd.FileName : value;
    }
  }
}

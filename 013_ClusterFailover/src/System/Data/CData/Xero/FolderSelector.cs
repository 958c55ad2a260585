using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace System.Data.CData.Xero {
  /// <summary>
  /// Adds a FolderBrowserDialog to the <see cref="XeroConnectionStringBuilder"/> designer, to
  /// browse for a folder or type its path. Twin of 009's System.Data.CData.OData.FolderSelector.
  /// </summary>
  public class FolderSelector : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      FolderBrowserDialog dlgFolder = new FolderBrowserDialog();
      DialogResult r = dlgFolder.ShowDialog();
      return (r == DialogResult.OK) ? dlgFolder.SelectedPath : value;
    }
  }
}

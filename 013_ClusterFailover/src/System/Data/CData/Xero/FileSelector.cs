using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace System.Data.CData.Xero {
  /// <summary>
  /// Adds an OpenFileDialog to the <see cref="XeroConnectionStringBuilder"/> designer, to browse
  /// for a file or type a file name. Twin of 009's System.Data.CData.OData.FileSelector.
  /// </summary>
  public class FileSelector : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      OpenFileDialog dlgFile = new OpenFileDialog();
      dlgFile.CheckFileExists = false;
      DialogResult r = dlgFile.ShowDialog();
      return (r == DialogResult.OK) ? dlgFile.FileName : value;
    }
  }
}

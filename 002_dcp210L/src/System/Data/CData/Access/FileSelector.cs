using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace System.Data.CData.Access {
  /// <include file='AccessConnectionStringBuilder.xml' path='docs/class[@name="FileSelector"]/*'/>
  /// <remarks>
  ///   The <see cref="FileSelector"/> adds a <see cref="OpenFileDialog"/>
  ///   to the <see cref="AccessConnectionStringBuilder"/> designer.
  ///   This allows for a user to browse for a file or type a file name 
  ///   to which to connect.
  /// </remarks>
  public class FileSelector : UITypeEditor {
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="FileSelector.GetEditStyle"]/*'/>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      // Modal style makes the grid show an ellipsis button that opens the dialog below.
      return UITypeEditorEditStyle.Modal;
    }
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="FileSelector.EditValue"]/*'/>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      OpenFileDialog dlgFile = new OpenFileDialog();
      // The file need not exist, so a path for a file that is not there yet can be chosen.
      dlgFile.CheckFileExists = false;
      DialogResult r = dlgFile.ShowDialog();
      // Cancelling leaves the current value unchanged.
      return (r == DialogResult.OK) ? dlgFile.FileName : value;
    }
  }
}

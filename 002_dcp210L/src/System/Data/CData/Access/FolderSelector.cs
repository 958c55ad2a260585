using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

namespace System.Data.CData.Access {
  /// <include file='AccessConnectionStringBuilder.xml' path='docs/class[@name="FolderSelector"]/*'/>
  /// <remarks>
  ///   The <see cref="FolderSelector"/> adds a <see cref="FolderBrowserDialog"/> 
  ///   to the <see cref="AccessConnectionStringBuilder"/> designer.  
  ///   This allows for a user to browse for a folder or type the  
  ///   path to which to connect.
  /// </remarks>
  public class FolderSelector : UITypeEditor {
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="FolderSelector.GetEditStyle"]/*'/>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }
    /// <include file='AccessConnectionStringBuilder.xml' path='docs/method[@name="FolderSelector.EditValue"]/*'/>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      FolderBrowserDialog dlgFolder = new FolderBrowserDialog();
      // The dialog starts without an initial path, so the current value is not preselected.
      DialogResult r = dlgFolder.ShowDialog();
      // Cancelling leaves the current value unchanged.
      return (r == DialogResult.OK) ? dlgFolder.SelectedPath : value;
    }
  }
}

/*
 * Supplies property-grid helpers for connection settings: two modal editors that let a user pick a
 * file or a folder path, and two property attributes carrying extra metadata. Each editor shows a
 * standard dialog and returns the chosen path, or the incoming value when the dialog is not
 * confirmed.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.OData {

  public class FileSelector : System.Drawing.Design.UITypeEditor {
    /// <summary>
    /// Modal makes the property grid show an ellipsis button that calls EditValue.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ComponentModel.ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider,
        object value) {
      OpenFileDialog fd = new OpenFileDialog();
      // A name for a file that does not exist yet is accepted as typed.
      fd.CheckFileExists = false;
      DialogResult result = fd.ShowDialog();
      // Cancel or closing the dialog returns the old value, so the property is not cleared.
      return result == DialogResult.OK ? fd.FileName : value;
    }
  }

  public class FolderSelector : System.Drawing.Design.UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ComponentModel.ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ComponentModel.ITypeDescriptorContext context, IServiceProvider provider,
        object value) {
      FolderBrowserDialog fd = new FolderBrowserDialog();
      DialogResult result = fd.ShowDialog();
      return result == DialogResult.OK ? fd.SelectedPath : value;
    }
  }

  /// <summary>
  /// Value is split on commas by ODataConnectionStringBuilderConverter to fill a drop-down, so
  /// "a,b" gives two choices.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class CandidateValueAttribute : Attribute {
    private string _value;

    public string Value {
      get { return _value; }
    }

    public CandidateValueAttribute(string value) {
      _value = value;
    }
  }

  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class MyBrowsableAttribute : Attribute {
    int namedInt;
    public MyBrowsableAttribute() : base() {}
    public int NamedInt {
      get { return namedInt; }
      set { namedInt = value; }
    }
  }
}

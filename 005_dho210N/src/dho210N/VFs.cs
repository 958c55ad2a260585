using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace dho210N {
  /// <summary>
  /// Base of the designer's modal editors. Selector 0 shows the About box: the component's About
  /// text (the About property of the edited object) in a dialog through the editor service.
  /// </summary>
  public class VFs : UITypeEditor {
    /// <summary>
    /// A modal style makes the property grid show the ellipsis button that opens this editor.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    protected object I(int selector, ITypeDescriptorContext context, IServiceProvider provider, object value) {
      // Only selector 0 shows anything. Other selectors, or a missing provider, hand the value
      // back untouched.
      if (selector != 0 || provider == null)
        return value;
      IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      // Without a designer host there is no editor service, and no box is shown.
      if (service == null)
        return value;
      string text = Convert.ToString(value);
      if (context != null && context.Instance != null) {
        // The instance's About property wins over the edited value. The value's own text is used
        // only when the instance has no About property.
        PropertyDescriptor about = TypeDescriptor.GetProperties(context.Instance)["About"];
        if (about != null)
          text = Convert.ToString(about.GetValue(context.Instance));
      }
      using (Form box = new Form()) {
        box.Text = "About";
        box.FormBorderStyle = FormBorderStyle.FixedDialog;
        box.StartPosition = FormStartPosition.CenterParent;
        box.ClientSize = new System.Drawing.Size(420, 110);
        Label label = new Label();
        label.Name = "AboutText";
        label.Text = text;
        label.SetBounds(12, 12, 396, 50);
        Button ok = new Button();
        ok.Text = "OK";
        // Clicking OK closes the dialog through its DialogResult, and AcceptButton lets Enter do
        // the same.
        ok.DialogResult = DialogResult.OK;
        ok.SetBounds(330, 72, 78, 26);
        box.Controls.Add(label);
        box.Controls.Add(ok);
        box.AcceptButton = ok;
        service.ShowDialog(box);
      }
      // The value is always returned as it came, so opening the box never changes the property.
      return value;
    }
  }
}

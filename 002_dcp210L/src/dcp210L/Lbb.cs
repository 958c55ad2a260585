using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace dcp210L {
	/// <summary>
	/// Base of the About editor: the property grid's ellipsis button opens a small dialog that
	/// shows the About text; the value is never changed.
	/// </summary>
	public abstract class Lbb : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>Opens the dialog of the given selector (0: About) and returns the value unchanged.</summary>
		internal object K(int selector, ITypeDescriptorContext context, IServiceProvider provider, object value) {
			using (Form dialog = Y(value)) {
				dialog.ShowDialog();
			}
			return value;
		}

		/// <summary>The About dialog: the text and an OK button.</summary>
		internal static Form Y(object value) {
			Form dialog = new Form();
			dialog.Text = "About";
			dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			dialog.StartPosition = FormStartPosition.CenterParent;
			dialog.ClientSize = new System.Drawing.Size(360, 110);
			Label label = new Label();
			label.Text = Convert.ToString(value);
			label.SetBounds(12, 12, 336, 50);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(273, 72, 75, 25);
			dialog.Controls.Add(label);
			dialog.Controls.Add(ok);
			dialog.AcceptButton = ok;
			return dialog;
		}
	}
}

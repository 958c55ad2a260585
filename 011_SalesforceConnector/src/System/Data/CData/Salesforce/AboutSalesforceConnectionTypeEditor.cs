namespace System.Data.CData.Salesforce {
  using System;
  using System.ComponentModel;
  using System.Drawing.Design;

  /// <summary>
  /// The editor of the About property: shows the provider's About text.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class AboutSalesforceConnectionTypeEditor : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value) {
      System.Windows.Forms.MessageBox.Show(Convert.ToString(value), "About");
      return value;
    }
  }
}

/*
 * Adds a design-time type editor that hands every edit to TypeEditorBase.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Windows.Forms;

namespace System.Data.CData.AzureDevOps {
  [System.Runtime.InteropServices.ComVisibleAttribute(false)]
  public class AboutAzureDevOpsConnectionTypeEditor : DevOpsConnector.TypeEditorBase {
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
      // The leading 0 goes unchanged into the base overload, ahead of the editor arguments.
      return base.EditValue(0, context, provider, value);
    }
  }
}

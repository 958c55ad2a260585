/*
 * A design-time type editor whose EditValue passes the context, provider and value to the
 * inherited F with the selector 0 and returns whatever F produces unchanged.
 */
namespace System.Data.CData.OData {
  using System;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.ComponentModel.Design;

  #region *** Archtype: All-In-One ***
  #region AboutODataConnectionTypeEditor
  [System.Runtime.InteropServices.ComVisible(false)]
  public class AboutODataConnectionTypeEditor : rds210v.PNe {
    public override Object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value) {
      object obj = F(0, context, provider, value);
      return obj;
    }
  }
  #endregion
  #endregion
}

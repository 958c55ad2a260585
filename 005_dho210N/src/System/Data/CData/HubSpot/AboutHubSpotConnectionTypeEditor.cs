using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.HubSpot {
  /// <summary>
  /// Hidden from COM so that only .NET designers use this editor.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class AboutHubSpotConnectionTypeEditor : dho210N.VFs {
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, Object value) {
      // Selector 0 picks the about-box behaviour of the shared base editor.
      return I(0, context, provider, value);
    }
  }
}

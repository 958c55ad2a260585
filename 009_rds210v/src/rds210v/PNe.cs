using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace rds210v {
  /// <summary>
  /// Base of the About editor in the property grid: a modal editor that leaves the value as it
  /// was (the About property has no setter effect).
  /// </summary>
  public class PNe : UITypeEditor {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    internal object F(int selector, ITypeDescriptorContext context, IServiceProvider provider, object value) {
      return value;
    }
  }
}

/*
 * Supplies a type editor hidden from COM whose EditValue passes its arguments to an inherited
 * method, with 0 placed first, and returns that result unchanged.
 */
namespace System.Data.CData.MicrosoftProject {
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AboutMicrosoftProjectConnectionTypeEditor : cos210O.UBh {
        internal static char[] gV;
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            object result = E(0, context, provider, value);
            return result;
        }
    }
}

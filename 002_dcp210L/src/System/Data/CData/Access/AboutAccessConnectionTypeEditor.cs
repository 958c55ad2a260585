/*
 * Design-time type editor for the connection's About property. EditValue passes its arguments,
 * with a leading 0, to the inherited K method and returns whatever K returns.
 */
namespace System.Data.CData.Access {
    using System;
    using System.ComponentModel.Design;
    using System.Drawing.Drawing2D;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using dcp210L;
    using global::EvdeFen.Sql;
    using System.ComponentModel;
    using System.Data.Common;
    using System.Management;



    [ComVisible(false)]
    public class AboutAccessConnectionTypeEditor : Lbb {
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
            return this.K(0, context, provider, value);
        }
    }
}

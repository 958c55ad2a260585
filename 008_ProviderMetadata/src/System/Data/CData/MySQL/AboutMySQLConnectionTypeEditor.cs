namespace System.Data.CData.MySQL {
    /// <summary>
    /// Editor of the About property: the value is shown, not edited, so it comes back unchanged.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AboutMySQLConnectionTypeEditor : System.Drawing.Design.UITypeEditor {
        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return System.Drawing.Design.UITypeEditorEditStyle.None;
        }

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return value;
        }
    }
}

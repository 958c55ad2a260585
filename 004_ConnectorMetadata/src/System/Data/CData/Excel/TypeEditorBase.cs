using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;
using System.ComponentModel;
using System.Drawing.Design;

namespace System.Data.CData.Excel
{
    /// <summary>
    /// The modal editor behind the About property of the connection.
    /// </summary>
    public class TypeEditorBase : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>The about box changes nothing, so the value comes back as it was.</summary>
        protected object J(int kind, ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return value;
        }
    }
}

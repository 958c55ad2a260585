using System;
using System.ComponentModel;

namespace System.Data.CData.REST {
    /// <summary>
    /// The designer editor of RESTConnection.About and RESTDataAdapter.About: the product link
    /// editor opening the product page.
    /// </summary>
    public class AboutRESTConnectionTypeEditor : SharePointConnector.ProductLinkEditor {
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
            return OpenProductPage(12, context, provider, value);
        }
    }
}

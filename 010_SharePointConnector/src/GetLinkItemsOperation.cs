using System;
using RSSBus;

namespace SharePointConnector {
  class GetLinkItemsOperation : GetListItemsOperation, RSSBus.RSBOperation {
    protected internal override string GetBaseFields() {
      string r = "";
      return r;
    }

    protected internal override string GetExtraFields() {
      string r = ",URL";
      return r;
    }

    protected internal override void SetItemOutput(RSSBus.RSBContext context, string field, string value) {
      base.SetItemOutput(context, field, value);
      if (field.Equals("URL")) {
        context.SetOutput("url", value);
      }
    }

  }
}

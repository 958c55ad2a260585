/*
 * A link-list variant of the list-item operation that also requests the URL field and outputs its
 * raw value as url, next to the base item outputs.
 */
using System;
using RSSBus;

namespace SharePointConnector {
  class GetLinkItemsOperation : GetListItemsOperation, RSSBus.RSBOperation {
    protected internal override string GetBaseFields() {
      return "";
    }

    protected internal override string GetExtraFields() {
      return ",URL";
    }

    protected internal override void SetItemOutput(RSSBus.RSBContext context, string field, string value) {
      base.SetItemOutput(context, field, value);
      if (field.Equals("URL")) {
        context.SetOutput("url", value);
      }
    }

  }
}

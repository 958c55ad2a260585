/*
 * A document-library variant of the list-item operation. It adds file size, file type, checkout
 * user and check-in comment to the requested fields, and maps those fields, plus FileLeafRef, to
 * file outputs.
 */
using System;
using RSSBus;

namespace SharePointConnector {
  class GetDocumentLibraryItemsOperation : GetListItemsOperation, RSSBus.RSBOperation {
    protected internal override string GetBaseFields() {
      return "";
    }

    protected internal override string GetExtraFields() {
      return ",File_x0020_Size,File_x0020_Type,CheckoutUser,_CheckinComment";
    }

    /// <summary>
    /// The base call lowercases only its own copy of field, so these comparisons still see the
    /// original casing and are case-sensitive.
    /// </summary>
    protected internal override void SetItemOutput(RSSBus.RSBContext context, string field, string value) {
      base.SetItemOutput(context, field, value);
      if (field.Equals("FileLeafRef")) {
        context.SetOutput("filename", GetListItemsOperation.ParseLookupValue(value));
      } else if (field.Equals("File_x0020_Size")) {
        context.SetOutput("filesize", GetListItemsOperation.ParseLookupValue(value));
      } else if (field.Equals("File_x0020_Type")) {
        context.SetOutput("filetype", value);
      } else if (field.Equals("_CheckinComment")) {
        context.SetOutput("checkincomment", GetListItemsOperation.ParseLookupValue(value));
      } else if (field.Equals("CheckoutUser")) {
        context.SetOutput("checkedoutto", GetListItemsOperation.ParseLookupValue(value));
      }
    }

  }
}

/*
 * Maps SharePoint file fields onto item output: the operation requests size, type, source URL and
 * check-in comment columns. After the base handling, SetItemOutput also writes known fields to
 * extra outputs with lowercase names.
 */
using RSSBus;
using System;

namespace SharePointConnector
{
   internal class FileFieldMapper : GetListItemsOperation, RSBOperation
   {
      protected internal override string GetBaseFields()
      {
         return "";
      }

      protected internal override string GetExtraFields()
      {
         // Internal field names encode spaces as _x0020_, so File_x0020_Size is the File Size
         // column; the names are comma-separated with no spaces.
         return "_SourceUrl,File_x0020_Size,File_x0020_Type,_CheckinComment";
      }

      protected internal override void SetItemOutput(RSBContext context, string Name, string Value)
      {
         base.SetItemOutput(context, Name, Value);
         // Size and check-in comment go through ParseLookupValue, while EncodedAbsUrl, source URL
         // and type pass through unchanged.
         if (Name.Equals("EncodedAbsUrl"))
         {
            context.SetOutput("webimageurl", Value);
         }
         else if (Name.Equals("_SourceUrl"))
         {
            context.SetOutput("sourceurl", Value);
         }
         else if (Name.Equals("File_x0020_Size"))
         {
            context.SetOutput("filesize", GetListItemsOperation.ParseLookupValue(Value));
         }
         else if (Name.Equals("File_x0020_Type"))
         {
            context.SetOutput("filetype", Value);
         }
         else if (Name.Equals("_CheckinComment"))
         {
            context.SetOutput("checkincomment", GetListItemsOperation.ParseLookupValue(Value));
         }
      }

   }
}

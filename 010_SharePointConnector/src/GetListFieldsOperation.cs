/*
 * Lists the columns of a named list as rows. Exec builds a RestClient around a CallbackCollector
 * that reports back to this operation and issues a GET on the list's Fields resource. Afterwards
 * it throws any exception the collector captured. WriteFieldOutput is the per-field callback: it
 * copies selected properties to outputs and pushes one row for each field.
 */
using RSSBus;

namespace SharePointConnector {
  class GetListFieldsOperation : RSSBus.RSBOperation, IFieldMetadataSink {
    private RSSBus.RSBContext currentContext;
    public void Exec(RSSBus.RSBContext context) {
      currentContext = context;
      CallbackCollector collector = new CallbackCollector(this, false);
      RestClient client = new RestClient(context, collector);
      client.g();
      // The list check comes after client.g(), so that call runs even when the list input is
      // missing.
      string list = context.GetInput("list");
      if (StringUtil.IsNullOrEmpty(list)) {
        throw MessageCatalog.CreateException("SharePointException", "A list name must be specified.", new object[] {});
      }
      string resource = client.k() + "/lists/getbytitle('{0}')/Fields";
      // Despite its name, response holds the formatted request path: the title, after passing
      // through client.F, fills getbytitle('{0}'), so Tasks gives getbytitle('Tasks').
      string response = StringUtil.Format((string)resource, client.F(new string[] {list}));
      client.n(context, response, "GET", null);
      // A non-null exception held by the collector is thrown once client.n has returned.
      if (collector.I() != null) { 
        throw collector.I();
      }
    }

    public string Info() {
      return "";
    }

    public void WriteFieldOutput(FieldMetadata field) {
      string termStoreId = null;
      string termSetId = null;
      string anchorId = null;
      string fieldType = null;
      string outputType = null;
      // Each index of field.K is compared case-insensitively with the property names below, and
      // the entry at the same index of field.b supplies the value. Unmatched properties are
      // ignored, and the three term-store values are only kept for the check after the loop.
      for (int i = 0 ; i < field.K.mB() ; i++) {
        if (StringUtil.EqualsIgnoreCase("TypeAsString", (string)field.K.F(i))) { // we only return info about some of the fields returned
          fieldType = (string)field.b.F(i);
          currentContext.SetOutput("type", (string)field.b.F(i));
        } else if (StringUtil.EqualsIgnoreCase("MaxLength", (string)field.K.F(i))) {
          currentContext.SetOutput("columnsize", (string)field.b.F(i));
        } else if (StringUtil.EqualsIgnoreCase("Title", (string)field.K.F(i))) {
          currentContext.SetOutput("displayname", (string)field.b.F(i));
        } else if (StringUtil.EqualsIgnoreCase("InternalName", (string)field.K.F(i))) {
          string name = (string)field.b.F(i);
          currentContext.SetOutput("name", (string)name);
          // iskey is true only for the column whose internal name is id, in any casing.
          if (StringUtil.EqualsIgnoreCase("id", (string)name)) {
            currentContext.SetOutput("iskey", "true");
          } else {
            currentContext.SetOutput("iskey", "false");
          }
        } else if (StringUtil.EqualsIgnoreCase("Required", (string)field.K.F(i))) {
          currentContext.SetOutput("isrequired", (string)field.b.F(i));
        } else if (StringUtil.EqualsIgnoreCase("Hidden", (string)field.K.F(i))) {
          currentContext.SetOutput("hidden", (string)field.b.F(i));
        } else if (StringUtil.EqualsIgnoreCase("ReadOnlyField", (string)field.K.F(i))) {
          currentContext.SetOutput("readonly", (string)field.b.F(i));
        } else if (StringUtil.EqualsIgnoreCase("FromBaseType", (string)field.K.F(i))) {
          currentContext.SetOutput("frombasetype", (string)field.b.F(i));
        } else if (StringUtil.EqualsIgnoreCase("SspId", (string)field.K.F(i))) {
          termStoreId = (string)field.b.F(i);
        } else if (StringUtil.EqualsIgnoreCase("TermSetId", (string)field.K.F(i))) {
          termSetId = (string)field.b.F(i);
        } else if (StringUtil.EqualsIgnoreCase("AnchorId", (string)field.K.F(i))) {
          anchorId = (string)field.b.F(i);
        } else if (StringUtil.EqualsIgnoreCase("OutputType", (string)field.K.F(i))) {
          outputType = (string)field.b.F(i);
        }
      }
      // The taxonomy ids are emitted after the loop, so they are found whatever order the
      // properties arrive in. For a Calculated field, the type output set earlier is replaced with
      // Calculated(...), which wraps the formatted OutputType value.
      if (StringUtil.EqualsIgnoreCase(fieldType, "TaxonomyFieldType")) {
         currentContext.SetOutput("termstoreid", termStoreId);
         currentContext.SetOutput("termsetid", termSetId);
         currentContext.SetOutput("anchorid", anchorId);
      } else if (StringUtil.EqualsIgnoreCase(fieldType, "Calculated")) {
          currentContext.SetOutput("type", fieldType + "(" + FieldTypeFormatter.P(StringUtil.ParseInt(outputType, 2)) + ")");
      }
      currentContext.PushItem();
    }

  }
}

/*
 * Builds the column schema rows for one Salesforce object. Execute reads connection properties
 * into fields, resolves the object's internal name, and may run a description lookup. It then
 * passes a ColumnNameHandler and itself to the context, and its OnRecord forwards each field row
 * to AddFieldMetadata. AddFieldMetadata fills the shared context row with type, size, nullability,
 * read-only state and description, then applies the per-column sizes parsed from the
 * metadataoverride property. In bulk API mode the field rows are buffered first and replayed at
 * the end of Execute, so compound address and location fields can be filtered out; pseudo columns
 * are added alongside the real ones.
 */
using System;
using System.Xml.XPath;
using EvdeFen.Sql;

namespace SalesforceConnector
{
  internal class ColumnMetadataBuilder : SalesforceStatementProcessor, ICommand, IExecutionContext
  {
    /// <summary>
    /// Set at the start of Execute and written to by every later helper, so AddFieldMetadata and
    /// ApplyMetadataOverrides must not run before Execute.
    /// </summary>
    private CommandContext context;
    /// <summary>
    /// Keys are lowercased "table:column" and values are the size text as written; null when the
    /// property is absent or parses to nothing, which makes ApplyMetadataOverrides a no-op.
    /// </summary>
    private NameDictionary<string, string> metadataOverrides;
    /// <summary>
    /// Only created when IncludeMetadataDescription asks for column descriptions; otherwise null,
    /// and descriptions fall back to label text.
    /// </summary>
    private DescriptionResolver descriptionResolver;
    /// <summary>
    /// Starts as the lowercased table name and may be replaced by the table's internal name; it
    /// keys overrides, description lookups and the upload pseudo-column text.
    /// </summary>
    private string objectName;
    /// <summary>
    /// True only when skipformulafields is true and _skipformulafields is not set false, because
    /// the second property defaults to true.
    /// </summary>
    private bool skipFormulaFields;

    public string GetDisplayName()
    {
      string lString = "";
      return lString;
    }

    /// <summary>
    /// The order of steps matters: context must be stored before any field row can arrive,
    /// overrides must be parsed before rows are built, and useBulkApi must already be set when rows
    /// start flowing so they are buffered rather than written.
    /// </summary>
    public void Execute(CommandContext a)
    {
      context = a;
      this.Initialize(a);
      string lString = Connection.GetConnectionProperty("metadataoverride");
      if (!StringUtil.IsNullOrEmpty(lString))
      {
        this.ParseMetadataOverrides(lString);
      }
      // originalTableName keeps the caller's casing for the TableName column, while tableName is
      // lowercased for comparisons; for example, "Account" gives "Account" and "account".
      originalTableName = tableName = RequestParams.GetValue("tableName");
      tableName = tableName != null ? tableName.ToLower() : tableName;
      string lString2 = a.GetInput("ColumnName");
      objectName = tableName;
      // Passes the requested column name on, which may be null.
      RequestParams.SetValue("fieldname", lString2);
      useBulkApi = StringUtil.GetBoolean(Connection.GetConnectionProperty("usebulkapi"), false);
      disableIsDbGenerated = StringUtil.GetBoolean(Connection.GetConnectionProperty("disableisdbgenerated"), false);
      skipFormulaFields = StringUtil.GetBoolean(Connection.GetConnectionProperty("skipformulafields"), false) && StringUtil.GetBoolean(Connection.GetConnectionProperty("_skipformulafields"), true);
      // The value -1 means no override, and zero also counts as none, because the numeric helpers
      // only use values above zero.
      precisionOverride = StringUtil.GetInteger(Connection.GetConnectionProperty("precisionoverride"), -1);
      scaleOverride = StringUtil.GetInteger(Connection.GetConnectionProperty("scaleoverride"), -1);
      this.reportBinaryType = StringUtil.GetBoolean(Connection.GetConnectionProperty("reportbinarytype"), false);
      alwaysNullable = StringUtil.GetBoolean(Connection.GetConnectionProperty("alwaysnullable"), false);
      maxFormulaPrecision = StringUtil.GetBoolean(Connection.GetConnectionProperty("maxformulaprecision"), false);
      // With display names or suffix stripping on, the given name may not be the API name, so the
      // table's "internal" extra info supplies the real object name when present.
      if (UseDisplayNames || StripCustomSuffix)
      {
        TableInfo lTableInfo = ConnectionStringParser2.n(a, tableName, true);
        if (lTableInfo != null && lTableInfo.GetExtraInfo("internal") != null)
        {
          objectName = lTableInfo.GetExtraInfo("internal");
        }
      }
      // Queries the largest precision for two result types; a failing query is ignored, which
      // leaves -1, and GetNumericPrecision treats -1 as unknown.
      if (maxFormulaPrecision)
      {
        var lWs = ((IAuditContext)(object)Connection).k();
        ResultDataType lResultDataType;
        try
        {
          lResultDataType = lWs.w(8, null, null, null, false);
          maxDoublePrecision = lResultDataType.Precision;
        }
        catch (Exception)
        {
        }
        try
        {
          lResultDataType = lWs.w(7, null, null, null, false);
          maxDecimalPrecision = lResultDataType.Precision;
        }
        catch (Exception)
        {
        }
      }
      // Published only after any internal-name substitution, so later requests see the resolved
      // object name.
      RequestParams.SetValue("objectname", objectName);
      // Matched case-insensitively; any value other than Columns or TablesAndColumns leaves
      // descriptionResolver null.
      bool lIsIncludeMetadataDescription = StringUtil.EqualsIgnoreCase(RequestParams.GetValue("IncludeMetadataDescription"), "Columns") || StringUtil.EqualsIgnoreCase(RequestParams.GetValue("IncludeMetadataDescription"), "TablesAndColumns");
      if (lIsIncludeMetadataDescription)
      {
        ItemList<string> lbCW = new ItemList<string>();
        lbCW.Add(objectName);
        descriptionResolver = new DescriptionResolver(lbCW);
        ((IRequestExecutor)(object) a).ExecuteCommand(descriptionResolver, RequestParams);
      }
      a.ae(new ColumnNameHandler(), RequestParams, this, a.CreateRow());
      string text = Connection.GetConnectionProperty("pseudocolumns");
      // Only the exact text "*=*" adds the SOQL and ExternalIdColumn pseudo rows.
      if (text != null && text.Equals("*=*"))
      {
        a.AddColumn("ColumnName", "SOQL");
        a.AddColumn("IsKey", "false");
        a.AddColumn("IsNullable", "true");
        a.AddColumn("ColumnSize", "2000");
        a.AddColumn("NumericScale", "0");
        a.AddColumn("DataTypeName", "String");
        a.AddColumn("IsPseudoColumn", "true");
        a.AddColumn("IsReadOnly", "false");
        a.AddColumn("Description", "Specifies the SOQL query to execute against the Salesforce servers. If this pseudo column is set from the WHERE clause it will take precedence over the original query.");
        a.BF("SOQL", "SQOL");

        a.AddColumn("ColumnName", "ExternalIdColumn");
        a.AddColumn("IsKey", "false");
        a.AddColumn("IsNullable", "true");
        a.AddColumn("ColumnSize", "2000");
        a.AddColumn("NumericScale", "0");
        a.AddColumn("DataTypeName", "String");
        a.AddColumn("IsPseudoColumn", "true");
        a.AddColumn("IsReadOnly", "false");
        a.AddColumn("Description", "Specifies the external Id column to use if performing an insert. If this value is specified, upsert will be used when the INSERT command is called.");
        a.BF("ExternalIdColumn", "ExternalIdColumn");
      }
      // Upload pseudo columns apply to the document, attachment and contentdocument objects.
      if (StringHelper.D(objectName, "document") || StringHelper.D(objectName, "attachment") || StringHelper.D(objectName, "contentdocument"))
      {
        AddUploadPseudoColumns(a);
      }
      if (useBulkApi)
      {
        // Clearing the flag before replay makes AddFieldMetadata write rows instead of appending
        // the same rows to deferredFields again while they are being enumerated.
        useBulkApi = false;
        GenericEnumerator<DataRow2> ilEnumerator = deferredFields.o();
        try
        {
          while (ilEnumerator.MoveNext())
          {
            DataRow2 mp = ilEnumerator.Current;
            // A buffered row is skipped only when its name was recorded as some field's
            // compoundFieldName and its type is address or location. For example, BillingAddress
            // of type address is skipped once a component field named it as its compound parent,
            // while the component field itself is written.
            if (!this.compoundFields.ContainsKey(mp.GetValue("name")) || (!StringUtil.Coalesce(mp.GetValue("type"), "").Equals("address") && !StringUtil.Coalesce(mp.GetValue("type"), "").Equals("location")))
              this.AddFieldMetadata(mp);
          }
        }
        finally
        {
          if (ilEnumerator != null)
            ilEnumerator.Dispose();
        }
      }
    }
    void IExecutionContext.OnRecord(DataRow2 row) { AddFieldMetadata(row); }
    /// <summary>
    /// Outside bulk mode this builds exactly one schema row for field a, plus two pseudo rows when
    /// the field is name-pointing. In bulk mode it only records the compound parent name and
    /// buffers the row.
    /// </summary>
    public virtual void AddFieldMetadata(DataRow2 a)
    {
      if (useBulkApi)
      {
        if (!StringUtil.IsNullOrEmpty(a.GetValue("compoundFieldName")))
        {
          this.compoundFields.L(a.GetValue("compoundFieldName"), "");
        }
        deferredFields.Add(a);
        return;
      }
      context.GetCurrentRow().dr(null);
      // Formula fields are dropped before any column is written; a missing calculated value counts
      // as false.
      if (skipFormulaFields && StringUtil.GetBoolean(a.GetValue("calculated"), false))
        return;
      context.AddColumn("relationshipnames", a.GetValue("relationshipnames"));
      context.AddColumn("childtableRelatedFields", a.GetValue("childtableRelatedFields"));
      context.AddColumn("childtables", a.GetValue("childtables"));
      context.AddColumn("compoundfieldname", a.GetValue("compoundFieldName"));
      context.AddColumn("objectname", a.GetValue("objectname"));
      context.AddColumn("BaseCatalogName", Connection.GetCatalogName());
      context.AddColumn("BaseSchemaName", Connection.GetSchemaName());
      // Uses the caller's casing, not the lowercased tableName.
      context.AddColumn("TableName", originalTableName);
      string text = a.GetValue("name");
      // lIsIdField needs the "ID" name test and idEnabled, which counts as true when absent; the
      // same flag later makes the field non-nullable under alwaysNullable.
      bool lIsIdField = StringHelper.D(text, "ID") && StringUtil.GetBoolean(a.GetValue("idEnabled"), true);
      if (lIsIdField)
      {
        context.AddColumn("iskey", "true");
        context.AddColumn("isindexed", "true");
        context.AddColumn("isunique", "true");
      }
      else
      {
        context.AddColumn("iskey", "false");
      }
      this.SetColumnName(a, text);
      // Joins all referenceto values with commas, so a field pointing at Account and Contact gives
      // "Account,Contact". The references column holds "[Target].[Id]" only on the branch that
      // wraps the text in brackets; otherwise it is empty.
      int num1 = a.GetValueCount("referenceto");
      TextBuilder msWVar = new TextBuilder();
      for (int index = 0; index < num1; ++index)
      {
        if (index > 0)
        {
          msWVar.du(",");
        }
        msWVar.du(a.GetValueAt("referenceto", index));
      }
      context.AddColumn("referenceto", msWVar.ToString());
      if (msWVar.x() > 0 && msWVar.g(",") == -1)
      {
        msWVar = new TextBuilder("[" + msWVar + "].[Id]");
        context.AddColumn("references", msWVar.ToString());
      }
      else
      {
        context.AddColumn("references", "");
      }
      string str1 = a.GetValue("relationshipname");
      if (str1 == null)
      {
        str1 = "";
      }
      context.AddColumn("namepointing", a.GetValue("namepointing"));
      bool lIsNamePointing = StringUtil.GetBoolean(a.GetValue("namepointing"), false);
      bool flag = StringUtil.GetBoolean(a.GetValue("polymorphicForeignKey"), false);
      // msWVar holds a comma here only if it was not rewritten to the bracketed form, which means
      // several targets. With several targets, the relationship name is cleared when exactly one
      // of namepointing and polymorphicForeignKey is true, except for FolderId.
      if (((lIsNamePointing && !flag) || (!lIsNamePointing && flag)) && (!StringUtil.IsNullOrEmpty(str1) && msWVar.ToString().IndexOf(',') > -1) && !text.Equals("FolderId"))
      {
        str1 = "";
      }
      context.AddColumn("relationshipName", str1);
      string type = a.GetValue("soaptype");
      string str2 = a.GetValue("type");
      // Compound address and location fields return before any type, size or override columns are
      // written unless AggregateCompoundFields is on; when it is on, the lowercased soaptype is
      // recorded as compoundfieldtype.
      if (StringHelper.D(str2, "address") || StringHelper.D(str2, "location"))
      {
        if (!AggregateCompoundFields)
          return;
        context.AddColumn("compoundfieldtype", type.ToLower());
      }
      else if (StringHelper.D(str2, "complexvalue"))
      {
        context.AddColumn("xmlcompoundfieldname", text);
      }
      context.AddColumn("sf_type", str2);
      context.AddColumn("int_DSType", type);
      context.AddColumn("externalId", string.Concat(StringUtil.GetBoolean(a.GetValue("externalId"), false)));
      context.AddColumn("calculated", string.Concat(StringUtil.GetBoolean(a.GetValue("calculated"), false)).ToLower());
      context.AddColumn("calculatedformula", a.GetValue("calculatedformula"));
      // flag1 marks the fallback string mapping, so a zero-length field of that kind is later
      // given size 2000.
      bool flag1 = false;
      // Currency fields in the double branch become decimal and are flagged iscurrency; both kinds
      // take precision and scale from the override-aware helpers.
      if (StringHelper.D(type, "xsd:double"))
      {
        string str3;
        if ("currency".Equals(str2))
        {
          context.AddColumn("iscurrency", "true");
          str3 = "decimal";
        }
        else
        {
          str3 = "double";
        }
        context.AddColumn("DataTypeName", str3);
        context.AddColumn("NumericPrecision", this.GetNumericPrecision(a, str3));
        context.AddColumn("NumericScale", this.GetNumericScale(a));
      }
      else if (StringHelper.D(type, "xsd:boolean"))
      {
        context.AddColumn("DataTypeName", "boolean");
      }
      else if (StringHelper.D(type, "xsd:int"))
      {
        context.AddColumn("DataTypeName", "int");
        context.AddColumn("NumericPrecision", a.GetValue("digits"));
        context.AddColumn("NumericScale", a.GetValue("scale"));
      }
      else if (StringHelper.D(type, "xsd:date"))
      {
        context.AddColumn("DataTypeName", "date");
      }
      else if (StringHelper.D(type, "xsd:datetime"))
      {
        context.AddColumn("DataTypeName", "datetime");
      }
      else if (StringHelper.D(type, "xsd:time"))
      {
        context.AddColumn("DataTypeName", "time");
        context.AddColumn("datatype", "time");
      }
      else if (this.reportBinaryType && StringHelper.D(type, "xsd:base64Binary"))
      {
        context.AddColumn("DataTypeName", "binary");
      }
      else
      {
        context.AddColumn("DataTypeName", "string");
        flag1 = true;
      }
      // For masked fields the length is raised to a minimum for each mask: ssn and sin 11,
      // creditCard 19, nino 13. For example, an ssn field with length 9 gets columnsize 11, and a
      // length of 15 is kept.
      string text1 = a.GetValue("masktype");
      if (!StringUtil.IsNullOrEmpty(a.GetValue("length")) && !StringUtil.IsNullOrEmpty(text1))
      {
        int lInt32 = StringUtil.GetInteger(a.GetValue("length"), 2000);
        if (("ssn".Equals(text1) || "sin".Equals(text1)) && lInt32 < 11)
        {
          lInt32 = 11;
        }
        else if ("creditCard".Equals(text1) && lInt32 < 19)
        {
          lInt32 = 19;
        }
        else if ("nino".Equals(text1) && lInt32 < 13)
        {
          lInt32 = 13;
        }
        context.AddColumn("columnsize", string.Concat(lInt32));
      }
      else
      {
        string lString = a.GetValue("length");
        // When the length is "0", base64 fields get a size for each table and fallback strings get
        // 2000; other zero-length types get no columnsize at all. Picklists always report 255.
        if ("0".Equals(lString))
        {
          if ("xsd:base64Binary".Equals(type))
          {
            context.AddColumn("columnsize", this.GetBinaryColumnSize());
          }
          else if (flag1)
          {
            context.AddColumn("columnsize", "2000");
          }
        }
        else if (StringHelper.D(str2, "picklist"))
        {
          context.AddColumn("columnsize", string.Concat(255));
        }
        else
        {
          context.AddColumn("columnsize", lString);
        }
      }
      string lString1 = a.GetValue("updateable");
      string lString2 = a.GetValue("nillable");
      string lString3 = a.GetValue("createable");
      // A field is read-only only when neither updateable nor createable passes the "true" test.
      if (lString1 != null && StringHelper.D(lString1, "true"))
        context.AddColumn("isreadonly", "false");
      else if (lString3 != null && StringHelper.D(lString3, "true"))
        context.AddColumn("isreadonly", "false");
      else
        context.AddColumn("isreadonly", "true");
      context.AddColumn("iscreateable", lString3);
      bool lIsDbGenerated = StringUtil.GetBoolean(a.GetValue("defaultedOnCreate"), false);
      if (lIsDbGenerated && disableIsDbGenerated)
      {
        // When disableIsDbGenerated is on, a default-on-create field stays generated only if
        // updateable and nillable are both exactly "false". This reads nillable before the
        // alwaysNullable rewrite below.
        lIsDbGenerated = "false".Equals(lString1) && "false".Equals(lString2);
      }
      context.AddColumn("isdbgenerated", string.Concat(lIsDbGenerated));
      // alwaysNullable makes every field except the id field nullable and the id field
      // non-nullable. Without it, only lastmodifieddate and lastmodifiedbyid are forced nullable.
      if (alwaysNullable)
      {
        lString2 = lIsIdField ? "false" : "true";
      }
      else if (StringUtil.EqualsIgnoreCase(text, "lastmodifieddate") || StringUtil.EqualsIgnoreCase(text, "lastmodifiedbyid"))
      {
        lString2 = "true";
      }
      if (lString2 != null && StringHelper.D(lString2, "true"))
        context.AddColumn("isnullable", "true");
      else
        context.AddColumn("isnullable", "false");
      // The description comes from the first source that applies: the plain label when
      // GetLabelOnly is "true" in any case, then the description resolver, then a formatted
      // sentence around the label.
      string lString4 = Connection.GetConnectionProperty("GetLabelOnly");
      string lString5;
      if (lString4 != null && lString4.ToLower().Equals("true"))
      {
        lString5 = a.GetValue("label");
      }
      else if (descriptionResolver != null)
      {
        lString5 = descriptionResolver.x(objectName, a.GetValue("name"));
      }
      else
      {
        string format = "Label {0} corresponds to this field.";
        object[] objArray = new object[1];
        objArray[0] = (object) a.GetValue("label");
        lString5 = LocalizedMessages.FormatMessage(format, objArray);
      }
      context.AddColumn("description", lString5);
      context.AddColumn("label", a.GetValue("label"));
      context.AddColumn("internal", text);
      context.AddColumn("isgroupable", a.GetValue("groupable"));
      context.AddColumn("filterable", a.GetValue("filterable"));
      context.AddColumn("sortable", a.GetValue("sortable"));
      context.AddColumn("aggregatable", a.GetValue("aggregatable"));
      context.AddColumn("isPolymorphic", a.GetValue("namePointing"));
      // Two fields of the site table are forced to double with precision 10 and scale 2, written
      // after the general type mapping.
      if (tableName.Equals("site") && (text.ToLower().Equals("dailybandwidthused") || text.ToLower().Equals("dailyrequesttimeused")))
      {
        context.AddColumn("DataTypeName", "double");
        context.AddColumn("NumericPrecision", "10");
        context.AddColumn("NumericScale", "2");
      }
      // Name, unique and autonumber fields are all marked indexed, but only unique fields are
      // marked isunique.
      if (StringUtil.GetBoolean(a.GetValue("nameField"), false) || StringUtil.GetBoolean(a.GetValue("unique"), false) || StringUtil.GetBoolean(a.GetValue("autoNumber"), false))
      {
        if (StringUtil.GetBoolean(a.GetValue("unique"), false))
        {
          context.AddColumn("isunique", "true");
        }
        context.AddColumn("isindexed", "true");
      }
      // Must run after the type and size columns are written, because it reads DataTypeName and
      // internal back from the current row.
      this.ApplyMetadataOverrides();
      context.BF(text, text);
      // A name-pointing field gets two extra writable string pseudo rows; for example, WhoId adds
      // WhoIdType and WhoIdExternalFieldName.
      if (lIsNamePointing)
      {
        foreach (string str4 in new string[2]
        {
          text + "Type",
          text + "ExternalFieldName"
        })
        {
          context.GetCurrentRow().dr(null);
          context.AddColumn("ColumnName", str4);
          context.AddColumn("IsKey", "false");
          context.AddColumn("IsNullable", "true");
          context.AddColumn("ColumnSize", "2000");
          context.AddColumn("NumericScale", "0");
          context.AddColumn("DataTypeName", "String");
          context.AddColumn("IsPseudoColumn", "true");
          context.AddColumn("IsReadOnly", "false");
          context.AddColumn("Description", str4.EndsWith("ExternalFieldName") ? "Specifies the external field name of the '" + text + "' polymorphic field to use in an INSERT/UPDATE/UPSERT statement" : "Specifies the type of the '" + text + "' polymorphic field to use in an INSERT/UPDATE/UPSERT statement.");
          context.EndRow();
        }
      }
    }

    /// <summary>
    /// Chooses the column name in one of three modes. Display names use the label made unique
    /// against columnNames. Suffix stripping gives custom fields a name from
    /// GetUniqueNameWithSuffix and keeps other fields' API names. The default uses the API name as
    /// is. Only the first two modes add the lowercased name to columnNames, which later calls use
    /// to avoid repeats.
    /// </summary>
    protected internal void SetColumnName(DataRow2 a, string lString)
    {
      if (UseDisplayNames)
      {
        string str = SalesforceStatementProcessor.GetUniqueName(this.columnNames, a.GetValue("label"));
        context.AddColumn("columnname", str);
        this.columnNames.Add(str.ToLower());
      }
      else if (StripCustomSuffix)
      {
        if (SalesforceStatementProcessor.IsCustomFieldName(lString))
        {
          string str = SalesforceStatementProcessor.GetUniqueNameWithSuffix(this.columnNames, StringHelper.S(lString, 0, lString.Length - 3), lString);
          context.AddColumn("columnname", str);
          this.columnNames.Add(str.ToLower());
        }
        else
        {
          context.AddColumn("columnName", lString);
          this.columnNames.Add(lString.ToLower());
        }
      }
      else
        context.AddColumn("columnname", lString);
    }

    /// <summary>
    /// Each result depends on the lowercased tableName, compared case-insensitively, and on
    /// reportBinaryType, which selects the smaller figure in each pair.
    /// </summary>
    private string GetBinaryColumnSize()
    {
      if (StringUtil.EqualsIgnoreCase(tableName, "StaticResource") || StringUtil.EqualsIgnoreCase(tableName, "Document") || (StringUtil.EqualsIgnoreCase(tableName, "QuoteDocument") || StringUtil.EqualsIgnoreCase(tableName, "MailmergeTemplate")) || StringUtil.EqualsIgnoreCase(tableName, "Scontrol"))
      {
        return this.reportBinaryType ? "5242880" : "7000000";
      }
      else if (StringUtil.EqualsIgnoreCase(tableName, "ContentVersion"))
      {
        return this.reportBinaryType ? "52428800" : "70000000";
      }
      else
      {
        return StringUtil.EqualsIgnoreCase(tableName, "Attachment") ? (this.reportBinaryType ? "26214400" : "35000000") : (this.reportBinaryType ? "5242800" : "7000000");
      }
    }

    /// <summary>
    /// All three upload objects get FullPath, FolderPath and Base64Data; ObjectId, FileName and
    /// LightningMode are added only past the attachment check. Every row shares one description
    /// built from objectName.
    /// </summary>
    private void AddUploadPseudoColumns(CommandContext a)
    {
      string lString = "Pseudo column which is used to fill a " + objectName + "#TEMP temporary table, which is then used to upload multiple " + objectName + "s using the Upload" + objectName + " stored procedure. See documentation for an example.";
      this.AddPseudoColumn(a, "FullPath", lString);
      this.AddPseudoColumn(a, "FolderPath", lString);
      this.AddPseudoColumn(a, "Base64Data", lString);
      if (!StringUtil.QM(objectName, "attachment"))
        return;
      this.AddPseudoColumn(a, "ObjectId", lString);
      this.AddPseudoColumn(a, "FileName", lString);
      this.AddPseudoColumn(a, "LightningMode", lString);
    }

    /// <summary>
    /// Writes one complete writable, nullable String pseudo row and ends it.
    /// </summary>
    private void AddPseudoColumn(CommandContext a, string lString1, string lString2)
    {
      a.AddColumn("ColumnName", lString1);
      a.AddColumn("IsKey", "false");
      a.AddColumn("IsNullable", "true");
      a.AddColumn("ColumnSize", "2000");
      a.AddColumn("NumericScale", "0");
      a.AddColumn("DataTypeName", "String");
      a.AddColumn("IsPseudoColumn", "true");
      a.AddColumn("IsReadOnly", "false");
      a.AddColumn("Description", lString2);
      a.EndRow();
    }

    /// <summary>
    /// highScaleNumber fields always report scale 8. Otherwise a scaleoverride above zero wins, so
    /// scaleoverride=4 gives "4", and 0 or -1 falls back to the field's own scale.
    /// </summary>
    private string GetNumericScale(DataRow2 a)
    {
      return StringUtil.GetBoolean(a.GetValue("highScaleNumber"), false) ? "8" : (scaleOverride <= 0 ? a.GetValue("scale") : string.Concat(scaleOverride));
    }

    /// <summary>
    /// For formula fields under maxFormulaPrecision, the queried maximum for the mapped type wins
    /// when it is known. Otherwise a positive precisionoverride applies, and failing that the
    /// field's own precision.
    /// </summary>
    private string GetNumericPrecision(DataRow2 a, string v)
    {
      if (maxFormulaPrecision && StringUtil.GetBoolean(a.GetValue("calculated"), false))
      {
        if (maxDoublePrecision != -1 && "double".Equals(v))
        {
          return string.Concat(maxDoublePrecision);
        }
        if (maxDecimalPrecision != -1 && "decimal".Equals(v))
        {
          return string.Concat(maxDecimalPrecision);
        }
      }
      return precisionOverride > 0 ? string.Concat(precisionOverride) : a.GetValue("precision");
    }

    /// <summary>
    /// Parses entries separated by ";" in the form TABLE:COLUMN(SIZE); for example,
    /// "Account:Name(100)" stores "account:name" with "100". The "(" is searched only after the
    /// colon and the ")" only after the "(". Any missing part, empty piece or size below zero
    /// throws ApiException, which rejects the whole property.
    /// </summary>
    private void ParseMetadataOverrides(string lString)
    {
      string[] strArray = StringUtil.YJ(lString, true, ';');
      if (strArray == null || strArray.Length == 0)
        return;
      this.metadataOverrides = new NameDictionary<string, string>();
      foreach (string str1 in strArray)
      {
        int num1 = str1.IndexOf(':');
        if (num1 == -1)
          throw new ApiException("Salesforce", "Invalid MetadataOverride spec '" + str1 + "'. Must be in the form TABLE:COLUMN(SIZE)");
        int num2 = str1.IndexOf('(', num1);
        if (num2 == -1)
          throw new ApiException("Salesforce", "Invalid MetadataOverride spec '" + str1 + "'. Must be in the form TABLE:COLUMN(SIZE)");
        int num3 = str1.IndexOf(')', num2);
        if (num3 == -1)
          throw new ApiException("Salesforce", "Invalid MetadataOverride spec '" + str1 + "'. Must be in the form TABLE:COLUMN(SIZE)");
        string lString1 = StringHelper.S(str1, 0, num1).Trim();
        string lString2 = StringHelper.S(str1, num1 + 1, num2).Trim();
        string lString3 = StringHelper.S(str1, num2 + 1, num3).Trim();
        if (StringUtil.IsNullOrEmpty(lString1) || StringUtil.IsNullOrEmpty(lString2) || StringUtil.IsNullOrEmpty(lString3))
          throw new ApiException("Salesforce", "Invalid MetadataOverride spec '" + str1 + "'. Must have non-empty table, column and size.");
        int p;
        try
        {
          // A parse exception becomes -1 so the size check below rejects it; the stored value is
          // still the trimmed text, not the parsed number.
          p = StringUtil.GetInteger(lString3, 0);
        }
        catch (Exception)
        {
          p = -1;
        }
        if (p < 0)
          throw new ApiException("Salesforce", "Invalid MetadataOverride spec '" + str1 + "'. Must have a size >= 0.");
        string lString4 = (lString1 + ":" + lString2).ToLower();
        this.metadataOverrides.Nv(lString4, lString3);
      }
    }

    public void ApplyMetadataOverrides()
    {
      if (this.metadataOverrides == null)
        return;
      DataRow2 lMxq = context.GetCurrentRow();
      string lString1 = lMxq.GetValue("internal");
      string lString2 = lMxq.GetValue("DataTypeName");
      // The key uses objectName, the resolved internal name, together with the field's API name,
      // not its display column name.
      string lString3 = (this.objectName + ":" + lString1).ToLower();
      if (!this.metadataOverrides.ContainsKey(lString3))
        return;
      string lString4 = this.metadataOverrides.U(lString3);
      // Decimal columns have the override replace NumericScale, and string columns other than ID
      // types have it replace ColumnSize; every other type ignores it.
      if (StringUtil.EqualsIgnoreCase(lString2, "decimal"))
        this.context.AddColumn("NumericScale", lString4);
      else if (StringUtil.EqualsIgnoreCase(lString2, "string") && !StringUtil.EqualsIgnoreCase(lMxq.GetValue("int_dstype"), "tns:ID"))
        this.context.AddColumn("ColumnSize", lString4);
    }

    private string tableName = "";
    protected internal string originalTableName = "";
    /// <summary>
    /// Field rows held back in bulk API mode until Execute replays them.
    /// </summary>
    private ItemList<DataRow2> deferredFields = new ItemList<DataRow2>();
    /// <summary>
    /// Names that some field referenced as its compoundFieldName, used to filter address and
    /// location parents during replay.
    /// </summary>
    private ColumnMap compoundFields = new ColumnMap();
    private bool useBulkApi = false;
    private int precisionOverride = -1;
    private int scaleOverride = -1;
    private ItemList<string> columnNames = new ItemList<string>();
    private bool disableIsDbGenerated;
    private bool reportBinaryType;
    private bool alwaysNullable;
    private bool maxFormulaPrecision;
    /// <summary>
    /// -1 means the maximum is unknown, either because it was not queried or because the query
    /// failed.
    /// </summary>
    private int maxDoublePrecision = -1;
    private int maxDecimalPrecision = -1;
  }
}

using System;
using System.Xml.XPath;
using EvdeFen.Sql;

namespace SalesforceConnector
{
  /// <summary>
  /// Reads a REST describe response and writes one column row per element under /json/fields.
  /// </summary>
  internal class FieldDescribeReader : SalesforceStatementProcessor, ICommand, IJsonResponseHandler
  {
    private readonly ItemList<string> usedColumnNames = new ItemList<string>();

    public void Execute(CommandContext a)
    {
      this.Initialize(a);
      HttpRequest lbZ = new HttpRequest(RequestParams);
      lbZ.Nr(RequestParams.GetValue("DescribeUrl"));
      lbZ.T("Bearer " + RequestParams.GetValue("SessionId"));
      lbZ.lS("application/json");
      lbZ.k("application/json");
      BatchRequestBuilder lmg = new BatchRequestBuilder(a);
      ItemList<string> lbCW = new ItemList<string>();
      lbCW.Add("/json");
      lbCW.Add("/json/fields");
      lmg.k(lbCW);
      lmg.o(this);
      new HttpRequestExecutor(lbZ, lmg).o();
    }

    void IJsonResponseHandler.OnJsonRecord(CommandContext context) { WriteColumn(context); }
    public void WriteColumn(CommandContext a)
    {
      DataRow2 lMxq = a.GetCurrentRow();
      bool flag = false;
      string lString1 = lMxq.GetValue("name");
      string lString2 = lMxq.GetValue("soaptype");
      string lString3 = lMxq.GetValue("type");
      string lString4 = lMxq.GetValue("precision");
      string lString5 = lMxq.GetValue("scale");
      string lString6 = lMxq.GetValue("digits");
      string lString7 = lMxq.GetValue("updateable");
      string lString8 = lMxq.GetValue("createable");
      string lString9 = lMxq.GetValue("maskType");
      string lString10 = lMxq.GetValue("length");
      // Field values are copied out before the row is cleared, because the row is reused for the
      // output column.
      lMxq.dr((string) null);
      // usedColumnNames makes repeated field names unique within one response.
      a.BC("ColumnName", SalesforceStatementProcessor.GetUniqueName(this.usedColumnNames, lString1));
      if (StringHelper.D(lString1, "ID"))
      {
        a.BC("IsKey", "true");
        a.BC("isindexed", "true");
        a.BC("IsUnique", "true");
      }
      else
        a.BC("IsKey", "false");
      if (StringHelper.D(lString2, "xsd:double"))
      {
        a.BC("DataTypeName", "double");
        a.BC("NumericPrecision", lString4);
        a.BC("NumericScale", lString5);
        if ("currency".Equals(lString3))
        {
          a.BC("iscurrency", "true");
          a.BC("DataTypeName", "decimal");
        }
      }
      else if (StringHelper.D(lString2, "xsd:boolean"))
      {
        a.BC("DataTypeName", "boolean");
      }
      else if (StringHelper.D(lString2, "xsd:int"))
      {
        a.BC("DataTypeName", "int");
        a.BC("NumericPrecision", lString6);
        a.BC("NumericScale", lString5);
      }
      else if (StringHelper.D(lString2, "xsd:date"))
      {
        a.BC("DataTypeName", "date");
      }
      else if (StringHelper.D(lString2, "xsd:datetime"))
      {
        a.BC("DataTypeName", "datetime");
      }
      else if (StringHelper.D(lString2, "xsd:time"))
      {
        a.BC("DataTypeName", "time");
        a.BC("DataTypeName", "time");
      }
      else
      {
        a.BC("DataTypeName", "string");
        flag = true;
      }
      if (!StringUtil.IsNullOrEmpty(lString10) && !StringUtil.IsNullOrEmpty(lString9))
      {
        int lInt32 = StringUtil.GetInteger(lString10, 2000);
        if (("ssn".Equals(lString9) || "sin".Equals(lString9)) && lInt32 < 11)
        {
          lInt32 = 11;
        }
        else if ("creditCard".Equals(lString9) && lInt32 < 19)
        {
          lInt32 = 19;
        }
        else if ("nino".Equals(lString9) && lInt32 < 13)
        {
          lInt32 = 13;
        }
        a.BC("ColumnSize", string.Concat(lInt32));
      }
      else
      {
        if ("0".Equals(lString10))
        {
          if ("xsd:base64Binary".Equals(lString2))
          {
            // Zero-length binary fields always get 7000000 here, with no per-table sizes.
            a.BC("ColumnSize", "7000000");
          }
          else if (flag)
          {
            a.BC("ColumnSize", "2000");
          }
        }
        else if (StringHelper.D(lString3, "picklist"))
        {
          a.BC("ColumnSize", string.Concat(255));
        }
        else
        {
          a.BC("ColumnSize", lString10);
        }
      }
      if (StringUtil.GetBoolean(lString7, false))
        a.BC("IsReadOnly", "false");
      else
        a.BC("IsReadOnly", StringUtil.dB(!StringUtil.GetBoolean(lString8, false)));
      a.BC("IsCreateable", lString8);
      a.EndRow();
    }

    public string GetDisplayName()
    {
      return (string) null;
    }
  }
}

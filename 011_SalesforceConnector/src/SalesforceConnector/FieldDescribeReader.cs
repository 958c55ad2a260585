/*
 * Reads a REST describe response and writes one simplified column row for each field. Execute
 * sends a JSON request to DescribeUrl with the SessionId as a bearer token, and sets up a
 * BatchRequestBuilder with the "/json" and "/json/fields" paths and itself as handler. WriteColumn
 * is reached through OnJsonRecord. usedColumnNames lives for the whole instance, so column names
 * are kept unique across all fields of one describe.
 */
using System;
using System.Xml.XPath;
using EvdeFen.Sql;

namespace SalesforceConnector
{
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
      // All needed values are copied first, because the same current row is then refilled with
      // schema columns.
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
      lMxq.dr((string) null);
      // Uses the raw API name made unique; no display-name or suffix handling applies here.
      a.AddColumn("ColumnName", SalesforceStatementProcessor.GetUniqueName(this.usedColumnNames, lString1));
      if (StringHelper.D(lString1, "ID"))
      {
        a.AddColumn("IsKey", "true");
        a.AddColumn("isindexed", "true");
        a.AddColumn("IsUnique", "true");
      }
      else
        a.AddColumn("IsKey", "false");
      // Currency fields finish as decimal but keep the double branch's precision and scale.
      if (StringHelper.D(lString2, "xsd:double"))
      {
        a.AddColumn("DataTypeName", "double");
        a.AddColumn("NumericPrecision", lString4);
        a.AddColumn("NumericScale", lString5);
        if ("currency".Equals(lString3))
        {
          a.AddColumn("iscurrency", "true");
          a.AddColumn("DataTypeName", "decimal");
        }
      }
      else if (StringHelper.D(lString2, "xsd:boolean"))
      {
        a.AddColumn("DataTypeName", "boolean");
      }
      else if (StringHelper.D(lString2, "xsd:int"))
      {
        a.AddColumn("DataTypeName", "int");
        a.AddColumn("NumericPrecision", lString6);
        a.AddColumn("NumericScale", lString5);
      }
      else if (StringHelper.D(lString2, "xsd:date"))
      {
        a.AddColumn("DataTypeName", "date");
      }
      else if (StringHelper.D(lString2, "xsd:datetime"))
      {
        a.AddColumn("DataTypeName", "datetime");
      }
      else if (StringHelper.D(lString2, "xsd:time"))
      {
        a.AddColumn("DataTypeName", "time");
        a.AddColumn("DataTypeName", "time");
      }
      else
      {
        a.AddColumn("DataTypeName", "string");
        flag = true;
      }
      // The same mask minimums apply as in ColumnMetadataBuilder: ssn and sin 11, creditCard 19,
      // nino 13.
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
        a.AddColumn("ColumnSize", string.Concat(lInt32));
      }
      else
      {
        // Zero-length base64 fields get one fixed size regardless of table, and fallback strings
        // get 2000.
        if ("0".Equals(lString10))
        {
          if ("xsd:base64Binary".Equals(lString2))
          {
            a.AddColumn("ColumnSize", "7000000");
          }
          else if (flag)
          {
            a.AddColumn("ColumnSize", "2000");
          }
        }
        else if (StringHelper.D(lString3, "picklist"))
        {
          a.AddColumn("ColumnSize", string.Concat(255));
        }
        else
        {
          a.AddColumn("ColumnSize", lString10);
        }
      }
      // Updateable fields are writable; otherwise IsReadOnly is the negation of createable, with a
      // missing value counting as false.
      if (StringUtil.GetBoolean(lString7, false))
        a.AddColumn("IsReadOnly", "false");
      else
        a.AddColumn("IsReadOnly", StringUtil.dB(!StringUtil.GetBoolean(lString8, false)));
      a.AddColumn("IsCreateable", lString8);
      a.EndRow();
    }

    public string GetDisplayName()
    {
      return (string) null;
    }
  }
}

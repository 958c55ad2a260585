/*
 * Supplies column metadata for the OrderItemsREST table by merging REST describes of OrderItem and
 * Order; any other table is handed to ColumnMetadataBuilder. ApiVersion defaults to 50.0 when it
 * is not set. A final OrderExternalId row is appended after both describes.
 */
using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
  internal class OrderItemsMetadataBuilder : SalesforceStatementProcessor, ICommand
  {
    public void Execute(CommandContext a)
    {
      this.Initialize(a);
      string lString = a.GetInput("tableName");
      if (StringUtil.EqualsIgnoreCase(lString, "OrderItemsREST"))
      {
        string connectionProperty = StringUtil.Coalesce(Connection.GetConnectionProperty("ApiVersion"), "50.0");
        RequestParams.SetValue("DescribeUrl", StringUtil.YG(RequestParams.GetValue("ServerUrl"), "/services/.*", "/services/data/v" + connectionProperty + "/sobjects/OrderItem/describe"));
        AddDescribedColumns(a, a.ExecuteForRows(new FieldDescribeReader(), RequestParams), false);
        RequestParams.SetValue("DescribeUrl", StringUtil.YG(RequestParams.GetValue("ServerUrl"), "/services/.*", "/services/data/v" + connectionProperty + "/sobjects/Order/describe"));
        AddDescribedColumns(a, a.ExecuteForRows(new FieldDescribeReader(), RequestParams), true);
        a.AddColumn("ColumnName", "OrderExternalId");
        a.AddColumn("CatalogName", Connection.GetCatalogName());
        a.AddColumn("SchemaName", Connection.GetSchemaName());
        a.AddColumn("TableName", "OrderItemsREST");
        a.EndRow();
      }
      else
        a.ExecuteCommand(new ColumnMetadataBuilder(), a.GetInputItem());
    }

    public string GetDisplayName()
    {
      return (string) null;
    }

    /// <summary>
    /// Copies every value of each described row into the current row and adds catalog, schema and
    /// table names. When e is false (OrderItem), names starting with "Order" are not ended as rows.
    /// When e is true (Order), names get an "Order" prefix unless they already have one, so Status
    /// becomes OrderStatus while OrderNumber stays. Those rows are marked isOrderColumn and keep
    /// the API name in other:internalName.
    /// </summary>
    private void AddDescribedColumns(CommandContext a, DataRow2[] d, bool e)
    {
      foreach (DataRow2 mp in d)
      {
        foreach (string lString1 in mp.ListNames())
        {
          for (int lInt32 = 0; lInt32 < mp.GetValueCount(lString1); ++lInt32)
            a.GetCurrentRow().Ih(lString1, mp.GetValueAt(lString1, lInt32));
        }
        a.AddColumn("CatalogName", Connection.GetCatalogName());
        a.AddColumn("SchemaName", Connection.GetSchemaName());
        a.AddColumn("TableName", "OrderItemsREST");
        string str = a.GetCurrentRow().GetValue("ColumnName");
        bool flag = str.StartsWith("Order");
        if (e)
        {
          if (!flag)
            a.AddColumn("ColumnName", "Order" + str);
          a.AddColumn("isOrderColumn", "true");
          a.AddColumn("other:internalName", str);
          a.EndRow();
        }
        else if (!flag)
          a.EndRow();
        a.GetCurrentRow().dr(null);
      }
    }
  }
}

/*
 * Expands one field's metadata into one output row per picklist value, repeating the table and
 * column names on every row.
 */
namespace SalesforceConnector {

    internal class PicklistRowWriter : ColumnMetadataBuilder {
        
        public override void AddFieldMetadata(DataRow2 field)
        {
            // A field with zero picklist values produces no rows.
            int count = field.GetValueCount("picklistvalues_value");
            SetColumnName(field, field.GetValue("name"));
            // Read after SetColumnName, so every row uses the column name that call left on the
            // current row.
            string columnName = ExecutionContext.GetCurrentRow().GetValue("columnname");
            for (int index = 0; index < count; index++)
            {
                ExecutionContext.AddColumn("tablename", originalTableName);
                ExecutionContext.AddColumn("columnname", columnName);
                ExecutionContext.AddColumn("picklist_isactive", field.GetValueAt("picklistvalues_active", index));
                ExecutionContext.AddColumn("picklist_isdefault", field.GetValueAt("picklistvalues_defaultvalue", index));
                ExecutionContext.AddColumn("picklist_label", field.GetValueAt("picklistvalues_label", index));
                ExecutionContext.AddColumn("picklist_value", field.GetValueAt("picklistvalues_value", index));
                // Reads picklist_value back from the row being built, so this line must follow
                // that AddColumn. A value Open in column Status gives the id Status|Open.
                ExecutionContext.AddColumn("id", columnName + "|" + ExecutionContext.GetCurrentRow().GetValue("picklist_value"));
                ExecutionContext.EndRow();
            }
        }
    }
}

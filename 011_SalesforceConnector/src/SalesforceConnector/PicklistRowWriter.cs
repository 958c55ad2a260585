namespace SalesforceConnector {

    internal class PicklistRowWriter : ColumnMetadataBuilder {
        
        public override void AddFieldMetadata(DataRow2 field)
        {
            int count = field.dv("picklistvalues_value");
            SetColumnName(field, field.GetValue("name"));
            string columnName = ExecutionContext.GetCurrentRow().GetValue("columnname");
            for (int index = 0; index < count; index++)
            {
                ExecutionContext.AddColumn("tablename", originalTableName);
                ExecutionContext.AddColumn("columnname", columnName);
                ExecutionContext.AddColumn("picklist_isactive", field.IO("picklistvalues_active", index));
                ExecutionContext.AddColumn("picklist_isdefault", field.IO("picklistvalues_defaultvalue", index));
                ExecutionContext.AddColumn("picklist_label", field.IO("picklistvalues_label", index));
                ExecutionContext.AddColumn("picklist_value", field.IO("picklistvalues_value", index));
                ExecutionContext.AddColumn("id", columnName + "|" + ExecutionContext.GetCurrentRow().GetValue("picklist_value"));
                ExecutionContext.EndRow();
            }
        }
    }
}

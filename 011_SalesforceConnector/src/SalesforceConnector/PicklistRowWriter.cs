namespace SalesforceConnector {

    internal class PicklistRowWriter : ColumnMetadataBuilder {
        
        public override void AddFieldMetadata(DataRow2 field)
        {
            int count = field.dv("picklistvalues_value");
            SetColumnName(field, field.GetValue("name"));
            string columnName = ExecutionContext.GetCurrentRow().GetValue("columnname");
            for (int index = 0; index < count; index++)
            {
                ExecutionContext.BC("tablename", originalTableName);
                ExecutionContext.BC("columnname", columnName);
                ExecutionContext.BC("picklist_isactive", field.IO("picklistvalues_active", index));
                ExecutionContext.BC("picklist_isdefault", field.IO("picklistvalues_defaultvalue", index));
                ExecutionContext.BC("picklist_label", field.IO("picklistvalues_label", index));
                ExecutionContext.BC("picklist_value", field.IO("picklistvalues_value", index));
                ExecutionContext.BC("id", columnName + "|" + ExecutionContext.GetCurrentRow().GetValue("picklist_value"));
                ExecutionContext.EndRow();
            }
        }
    }
}

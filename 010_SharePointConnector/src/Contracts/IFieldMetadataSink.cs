namespace SharePointConnector
{
    /// <summary>
    /// What GetListFieldsOperation, RoleAssignmentsOperation, RoleDefinitionBindingsOperation are as IFieldMetadataSink.
    /// No caller goes through the interface itself, so it holds no member.
    /// </summary>
    internal interface IFieldMetadataSink
    {
    }
}

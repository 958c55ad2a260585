namespace SharePointConnector
{
    /// <summary>
    /// What XmlGetOperation are as IXmlOperation.
    /// No caller goes through the interface itself, so it holds no member.
    /// </summary>
    internal interface IXmlOperation
    {
    }
}

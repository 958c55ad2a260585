/*
 * Declares an empty class with no members or behavior.
 */
namespace SharePointConnector
{
    class EmptyConnectorStub
    {
    }
}

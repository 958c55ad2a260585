/*
 * Holds one custom property: column name, XPath to its value, data type, select name, description
 * and label options.
 */
namespace dho210N
{
	// Relative = /properties/create_date/value
	internal sealed class CustomProperty
	{
		public string Name = "";
		public string RelativeXPath = "";
		public string DataType = "";
		public string SelectName = "";
		public string Description = "";
		public wQJ<string, string> Options = new wQJ<string, string>();
	}
}

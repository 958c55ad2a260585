/*
 * Holds one column option: primary, default and enabled flags plus name, title, key and
 * description text, all set by the constructor; Values is not set there and starts as null.
 */
namespace DevOpsConnector
{
	internal class ColumnOptions
	{
		public ItemList<string> Values = null;
		public bool IsPrimary = false;
		public bool IsDefault = false;
		public bool IsEnabled = false;
		public string Name = "";
		public string Title = "";
		public string Key = "";
		public string Description = "";

		public ColumnOptions(bool isPrimary, bool isDefault, string name, string title, string key, string description, bool isEnabled)
		{
			IsPrimary = isPrimary;
			Name = name;
			IsDefault = isDefault;
			Title = title;
			Key = key;
			Description = description;
			IsEnabled = isEnabled;
		}
	}
}

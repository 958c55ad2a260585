/*
 * Plain holder for a named item with an optional alias and value and a lazily filled name-to-value
 * map; it has no behaviour beyond getters and setters.
 */
namespace DevOpsConnector
{
	internal class FieldDescriptor
	{
		public FieldDescriptor(string tableName)
		{
			this.name = tableName;
		}

		public string GetName()
		{
			return this.name;
		}

		public string GetQualifier()
		{
			return this.qualifier;
		}

		public string GetAlias()
		{
			return this.alias;
		}

		public void SetAlias(string value)
		{
			this.alias = value;
		}

		public string GetValue()
		{
			return this.value;
		}

		public void SetValue(string a)
		{
			this.value = a;
		}

		public ObjectDictionary GetMap()
		{
			return this.map;
		}

		/// <summary>
		/// Stores the pair through the map's G method, first creating the map if the field is null.
		/// </summary>
		public void AddMapping(string name, string b)
		{
			bool flag = this.map == null;
			if (flag)
			{
				this.map = new ObjectDictionary();
			}
			this.map.G(name, b);
		}

		private string value;

		private string qualifier;

		private string alias;

		private string name;

		private ObjectDictionary map = new ObjectDictionary();
	}
}

namespace SharePointConnector
{
	/// <summary>
	/// One setting of a SOAP client (ICryptoEngine.w): "Name" reads it, "Name=Value" sets it. g(name)
	/// tells whether it names that setting, g() whether it is a read, t the value, s the value as a
	/// boolean.
	/// </summary>
	internal class ClientOption
	{
		internal readonly string name;
		internal readonly string value;

		internal ClientOption(string setting)
		{
			int equals = setting.IndexOf('=');
			name = (equals < 0 ? setting : setting.Substring(0, equals)).Trim();
			if (equals >= 0)
			{
				value = setting.Substring(equals + 1).Trim();
				if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
				{
					value = value.Substring(1, value.Length - 2);
				}
			}
		}

		public bool g()
		{
			return value == null;
		}

		public bool g(string arg0)
		{
			return string.Equals(name, arg0, System.StringComparison.OrdinalIgnoreCase);
		}

		public bool s()
		{
			return value != null && (value.Equals("true", System.StringComparison.OrdinalIgnoreCase) || value == "1");
		}

		public string t()
		{
			return value;
		}
	}
}

namespace DevOpsConnector
{

	using EvdeFen.Sql;

	// ----------------------------------------------

	internal class EdmTypeMapper
	{
		// -----------------------------------------------------------------------
		// - Translations
		// -----------------------------------------------------------------------

		/// <summary>
		/// Translate a parameter type into an OData type
		/// </summary>
		/// <param name="parameterType"> the parameter type </param>
		/// <returns> corresponding OData type </returns>
		public static string ToEdmType(string parameterType)
		{
			return ToEdmTypeFromCode(TypeNameMapper.n(parameterType));
		}

		/// <summary>
		/// Translates a EvdeFen Common type into an OData type
		/// </summary>
		/// <param name="type"> a EvdeFen Common type </param>
		/// <returns> corresponding OData type </returns>
		public static string ToEdmTypeFromCode(int type)
		{
			string edmType = "Edm.String";

			if (type == 8)
			{
				edmType = "Edm.Double";
			}
			else if (type == 7)
			{
				edmType = "Edm.Decimal";
			}
			else if (type == 3)
			{
				edmType = "Edm.Boolean";
			}
			else if (type == 17)
			{
				edmType = "Edm.Time";
			}
			else if (type == 5 || type == 6)
			{
				// Currently there is no Edm.Date (pre V4) so all dates become DateTimes
				edmType = "Edm.DateTime";
			}
			else if (type == 11)
			{
				edmType = "Edm.Int32";
			}
			else if (type == 12)
			{
				edmType = "Edm.Int64";
			}
			else if (type == 1)
			{
				edmType = "Edm.Binary";
			}

			return edmType;
		}

		/// <summary>
		/// Translates a EvdeFen Common type into an EvdeFen.Core type
		/// </summary>
		/// <param name="type"> a EvdeFen Common type </param>
		/// <returns> corresponding EvdeFen.jdbc.common type </returns>
		public static string ToPlainTypeName(int type)
		{
			string typeName = "string";

			if (type == 8)
			{
				typeName = "double";
			}
			else if (type == 7)
			{
				typeName = "decimal";
			}
			else if (type == 3)
			{
				typeName = "boolean";
			}
			else if (type == 17)
			{
				typeName = "time";
			}
			else if (type == 5)
			{
				typeName = "date";
			}
			else if (type == 6)
			{
				typeName = "datetime";
			}
			else if (type == 11)
			{
				typeName = "integer";
			}
			else if (type == 12)
			{
				typeName = "long";
			}
			else if (type == 1)
			{
				typeName = "binary";
			}

			return typeName;
		}

		/// <summary>
		/// Translate an OData type into a EvdeFen Common Type
		/// </summary>
		/// <param name="parameterType"> a corresponding OData type </param>
		/// <returns> corresponding EvdeFen Common type </returns>
		public static int ToTypeCode(string parameterType)
		{
			int typeCode;

			if (parameterType.EndsWith("Edm.Boolean"))
			{
				typeCode = 3;
			}
			else if (parameterType.EndsWith("Edm.Date"))
			{
				typeCode = 5;
			}
			else if (parameterType.EndsWith("Edm.DateTime") || parameterType.EndsWith("Edm.DateTimeOffset"))
			{
				typeCode = 6;
			}
			else if (parameterType.Equals("Edm.Time") || parameterType.EndsWith("Edm.TimeOfDay"))
			{
				typeCode = 17;
			}
			else if (parameterType.EndsWith("Edm.Double") || parameterType.EndsWith("Edm.Single"))
			{
				typeCode = 8;
			}
			else if (parameterType.EndsWith("Edm.Decimal"))
			{
				typeCode = 7;
			}
			else if (parameterType.EndsWith("Edm.Byte") || parameterType.EndsWith("Edm.SByte") || parameterType.EndsWith("Edm.Int16") || parameterType.EndsWith("Edm.Int32"))
			{
				typeCode = 11;
			}
			else if (parameterType.EndsWith("Edm.Int64"))
			{
				typeCode = 12;
			}
			else if (parameterType.EndsWith("Edm.Binary"))
			{
				typeCode = 1;
			}
			else
			{
				typeCode = 16;
			}

			return typeCode;
		}

		/// <summary>
		/// Returns the type that should be casted to when the given types are combined in some way,
		/// according to the OData v4 spec
		/// (http://docs.oasis-open.org/odata/odata-csdl-json/v4.0/os/odata-csdl-json-v4.0-os.html#_Toc372793391)
		/// </summary>
		public static string CommonEdmType(string typeOne, string typeTwo)
		{
			string result;

			if (StringUtil.yr(typeOne, "Edm.Double") || StringUtil.yr(typeTwo, "Edm.Double"))
			{
				result = "Edm.Double";
			}
			else if (StringUtil.yr(typeOne, "Edm.Decimal") || StringUtil.yr(typeTwo, "Edm.Decimal"))
			{
				result = "Edm.Decimal";
			}
			else if (StringUtil.yr(typeOne, "Edm.Int64") || StringUtil.yr(typeTwo, "Edm.Int64"))
			{
				result = "Edm.Int64";
			}
			else if (StringUtil.yr(typeOne, "Edm.Int32") || StringUtil.yr(typeTwo, "Edm.Int32"))
			{
				result = "Edm.Int32";
			}
			else if (StringUtil.yr(typeOne, "Edm.Int16") || StringUtil.yr(typeTwo, "Edm.Int16"))
			{
				result = "Edm.Int16";
			}
			else if (StringUtil.yr(typeOne, "Edm.SByte") || StringUtil.yr(typeTwo, "Edm.SByte"))
			{
				result = "Edm.SByte";
			}
			else if (StringUtil.yr(typeOne, "Edm.Byte") || StringUtil.yr(typeTwo, "Edm.Byte"))
			{
				result = "Edm.Byte";
			}
			else
			{
				// The two types are likely the same type or not compatible. 
				// Either way, this method will return the left-most type.
				result = typeOne;
			}

			return result;
		}
	}
}

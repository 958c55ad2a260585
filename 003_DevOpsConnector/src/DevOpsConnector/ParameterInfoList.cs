/*
 * Holds an ordered list of stored procedure parameter descriptions on top of ColumnInfoMap and
 * looks them up by position or by name. The typed accessors each read one field from the entry
 * that R returns for an index. The overrides give the base class the key, the comparison and the
 * field values it asks for. They also raise DataAccessException with messages that name the
 * procedure of the first entry.
 */
using System;
using System.Data.Common;
using EvdeFen.Sql;

namespace DevOpsConnector {
internal class ParameterInfoList : ColumnInfoMap<SpParameterInfo>  {
	public ParameterInfoList():base(new SpParameterInfo[0]) {
	}
	public ParameterInfoList(SpParameterInfo[] parameters):base(parameters) {
	}

	public SpParameterInfo ParameterAt(int index) {
		return R(index);
	}

	public SpParameterInfo ParameterInfoAt(int index) {
		return ParameterAt(index);
	}

	public SpParameterInfo ParameterNamed(string name) {
		return base.b(name);
	}

	public string ParameterId(int index) {
		return R(index).GetId();
	}

	public string ParameterCatalogName(int index) {
		return R(index).GetCatalogName();
	}

	public string ParameterSchemaName(int index) {
		return R(index).GetSchemaName();
	}

	public string ParameterProcedureName(int index) {
		return R(index).GetProcedureName();
	}

	public string ParameterName(int index) {
		return R(index).GetParameterName();
	}

	public int ParameterDataType(int index) {
		return R(index).GetDataType();
	}

	public int ParameterColumnSize(int index) {
		return R(index).GetColumnSize();
	}

	public int ParameterType(int index) {
		return R(index).GetParamType();
	}

	public int ParameterOrdinal(int index) {
		return R(index).GetOrdinal();
	}

	public override string ExtraInfoAt(int index, string key) {
		return R(index).GetExtraInfo(key);
	}

	public override string ExtraInfoByName(string name, string key) {
		return b(name).GetExtraInfo(key);
	}

	public override string[] ExtraInfoNamesAt(int index, string key) {
		return R(index).ListExtraInfoNames();
	}

	public override string[] ExtraInfoNamesByName(string name) {
		return b(name).ListExtraInfoNames();
	}

	/// <summary>
	/// Orders entries by parameter name using string.CompareTo, which is culture-sensitive. If
	/// either side is null, the two count as equal.
	/// </summary>
	public override int CompareParameters(SpParameterInfo first, SpParameterInfo second) {
		int result;
		if (first != null && second != null) {
			result = first.GetParameterName().CompareTo(second.GetParameterName());
		} else {
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Maps field names to parameter properties. ColumnName gives the parameter name, and Direction
	/// gives the parameter type as a decimal string, so 2 becomes "2". Any field name not matched
	/// here returns the procedure name.
	/// </summary>
	protected internal override string GetFieldValue(SpParameterInfo parameter, string field) {
		string result;
		if (StringUtil.yr("CatalogName", field)) {
			result = parameter.GetCatalogName();
		} else {
			if (StringUtil.yr("SchemaName", field)) {
				result = parameter.GetSchemaName();
			} else {
				if (StringUtil.yr("ProcedureName", field)) {
					result = parameter.GetProcedureName();
				} else {
					if (StringUtil.yr("ColumnName", field)) {
						result = parameter.GetParameterName();
					} else {
						if (StringUtil.yr("Direction", field)) {
							result = parameter.GetParamType() + "";
						} else {
							result = parameter.GetProcedureName();
						}
					}
				}
			}
		}
		return result;
	}

	public int FindIndexByName(string parameterName) {
		return FindIndexByProcedureAndName(null, parameterName);
	}

	/// <summary>
	/// Returns the position of the first entry whose parameter name matches under StringHelper.n.
	/// Entries from other procedures are skipped unless procedureName passes the StringUtil.QL
	/// check. A null parameterName never matches, and any exception ends the search; both cases
	/// return -1.
	/// </summary>
	public int FindIndexByProcedureAndName(string procedureName, string parameterName) {
		int result;
		try {
			for (int i = 0; i < y(); i++) {
				SpParameterInfo parameter = R(i);
				if (!StringUtil.QL(procedureName) && !StringHelper.n(procedureName, parameter.GetProcedureName())) {
					continue;
				}
				if (parameterName != null && StringHelper.n(parameterName, parameter.GetParameterName())) {
					result = i;
					return result;
				}
			}
		} catch (Exception) {
		}
		result = -1;
		return result;
	}

	public SpParameterInfo[] ToArray() {
		return ListConverter.n();
	}

	/// <summary>
	/// Entries are keyed by parameter name alone, so entries with the same name under different
	/// procedures get the same key.
	/// </summary>
	protected internal override string GetParameterKey(SpParameterInfo parameter) {
		return parameter.GetParameterName();
	}

	/// <summary>
	/// When y() is positive, the message names the procedure of entry 0. For example, index 5 on a
	/// list for 'GetOrders' gives "Invalid parameter index [5] for procedure 'GetOrders'.";
	/// otherwise only the index is shown.
	/// </summary>
	protected internal override void ThrowInvalidIndex(int index) {
		if (y() > 0) {
			throw new DataAccessException("SqlException", MessageFormatter.F("Invalid parameter index [{0}] for procedure '{1}'.", index, ParameterProcedureName(0)));
		} else {
			throw new DataAccessException("SqlException", MessageFormatter.F("Invalid parameter index [{0}].", index));
		}
	}

	/// <summary>
	/// Uses the same rule as ThrowInvalidIndex: the procedure of entry 0 is named only when y() is
	/// positive.
	/// </summary>
	protected internal override void ThrowInvalidName(string name) {
		if (y() > 0) {
			throw new DataAccessException("SqlException", MessageFormatter.F("Invalid parameter name '{0}' for procedure '{1}'", name, ParameterProcedureName(0)));
		} else {
			throw new DataAccessException("SqlException", MessageFormatter.F("Invalid parameter name '{0}'.", name));
		}
	}
}
}

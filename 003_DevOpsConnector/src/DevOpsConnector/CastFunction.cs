/*
 * Implements SQL CAST as a function. Prepare builds column metadata from the statically bound
 * type, scale and precision arguments. Evaluate converts each value by the numeric type code that
 * GetTypeCode derives from the type name. GetScale reads argument 2 and GetPrecision reads
 * argument 3, each giving -1 when the argument is absent. GetTypeScalePrecision derives the same
 * three numbers from a parsed formula.
 */
namespace DevOpsConnector {
	class CastFunction : FunctionBase {
		/// <summary>
		/// Returned by IsServerSideFunction; the parameterless constructor sets it to false.
		/// </summary>
		private bool serverSideOnly;

		public CastFunction() : this(false) {
			// Do nothing
		}

		public CastFunction(bool serverSideOnly) : base("CAST", -99, 2, 255) {
			this.serverSideOnly = serverSideOnly;
		}

		public override object Evaluate(EvdeFen.Sql.FunctionEvaluationContext context, object[] evaluatedArgs) {
			// With a null array or fewer than two arguments, the method falls through to return
			// null.
			if (evaluatedArgs != null && evaluatedArgs.Length > 1) {
				int sqlDataType = GetTypeCode(evaluatedArgs);
				// Here scale holds argument 3 (GetPrecision), while precision below holds argument
				// 2 (GetScale).
				int scale = GetPrecision(evaluatedArgs);
				object val = evaluatedArgs[0];
				// A null value yields null whatever the target type.
				if (val == null) {
					return null;
				}
				switch (sqlDataType) {
					case 5: {
							if (!(val is IntervalValue)) {
								string valStr = ConnectionSettings3.bfo.yX(val);
								val = ConnectionSettings3.bfo.q(valStr, 6, 0);
							}
							IntervalValue dateTimeValue = (IntervalValue)val;
							return ConnectionSettings3.R(dateTimeValue.J(), dateTimeValue.I(), dateTimeValue.h());
						}
					case 17: {
							// The UseRSBTime option, false by default, chooses the TimeSpanParts.B
							// builder over ConnectionSettings3.R.
							bool rsbTimeOption = T(context.GetConnection(), EvdeFen.Sql.DbOptions.UseRSBTime, false);
							// A TimeSpanParts value is returned unchanged, whether or not the
							// option is set.
							if (val is TimeSpanParts) {
								return val;
							}
							if (val is IntervalValue) {
								IntervalValue dateValue = (IntervalValue)val;
								if (rsbTimeOption) {
									return TimeSpanParts.B(dateValue.Aq(), dateValue.AD(), dateValue.AO(), dateValue.Am());
								}
								return ConnectionSettings3.R(dateValue.Aq(), dateValue.AD(), dateValue.AO(), dateValue.Am());
							}
							// Other values go through text and are parsed with type code 6, as in
							// case 5.
							string valueAsString = ConnectionSettings3.bfo.yX(val);
							IntervalValue castDateValue = (IntervalValue)ConnectionSettings3.bfo.q(valueAsString, 6, 0);
							if (rsbTimeOption) {
								return TimeSpanParts.B(castDateValue.Aq(), castDateValue.AD(), castDateValue.AO(), castDateValue.Am());
							}
							return ConnectionSettings3.R(castDateValue.Aq(), castDateValue.AD(), castDateValue.AO(), castDateValue.Am());
						}
					case 6: {
							if (val is IntervalValue) {
								return val;
							}
							// Values that are not IntervalValue are converted by the connection's
							// client converter.
							return context.GetClientConverter().GetValueAsRSBDateTime(val, null);
						}
					case 7: {
							int precision = GetScale(evaluatedArgs);
							// precision is argument 2 and scale is argument 3; scale 4 with
							// precision 2 is rejected.
							if (precision < scale) {
								throw MessageFormatter.I("CAST", "The scale should be less than or equal to the precision.", new object[0]);
							}
							if (precision > -1) {
								string valueAsString = ConnectionSettings3.bfo.yX(val);
								// Null or empty text casts to decimal zero instead of failing.
								if (valueAsString == null || valueAsString.Equals("")) {
									return new decimal(0);
								}
								bool positiveValue = true;
								if (valueAsString[0] == '-') {
									positiveValue = false;
								}
								int valueLength = valueAsString.Length;
								int numOfDigitsInFrac = 0;
								bool numOfIntigersFlag = true;
								// The loop starts after a leading minus sign and counts digits
								// before the decimal point, despite the variable's name.
								for (int i = positiveValue ? 0 : 1; i < valueLength; i++) {
									char element = valueAsString[i];
									if (element == '.') {
										// A lone leading zero is not counted: "0.25" and "-0.25"
										// give a count of 0, while "10.5" gives 2.
										if (numOfDigitsInFrac == 1 && i - 1 >= 0 && valueAsString[i - 1] == '0') {
											// Remove '0' when bellow cases
											//  (Number of intigers is 0, Digit of first frac is 0, Maximum digits more than 2)
											//  (Number of intigers is 0, Digit of first frac is 0, Maximum digits is 2)
											numOfDigitsInFrac = 0;
										}
										numOfIntigersFlag = false;
									} else if (numOfIntigersFlag) {
										numOfDigitsInFrac++;
									}
								}
								// Example: "123.456" with precision 5 and scale 2 counts 3 digits;
								// 5 >= 3, scale 2 <= 5 - 3, and the result rounds to 123.46.
								if (precision >= numOfDigitsInFrac) {
									// Parsed with the scale as given, possibly -1, before -1 is
									// replaced by 0.
									decimal castVal = (decimal)ConnectionSettings3.bfo.q(valueAsString, sqlDataType, scale);
									if (scale == -1) {
										scale = 0;
									}
									if (scale > precision - numOfDigitsInFrac) {
										throw MessageFormatter.I("CAST", "The scale '{0}' specified in the CAST function is invalid.", new object[1] {
												scale
										});
									}
									// decimal Math.Round rounds midpoints to even, so 2.5 at scale
									// 0 gives 2 and 3.5 gives 4.
									return System.Math.Round(castVal, scale);
								}
								throw MessageFormatter.I("CAST", "The precision '{0}' specified in the CAST function is invalid.", new object[1] {
										precision
								});
							}
							// Without argument 2 the value is parsed with no precision or scale
							// checks.
							string valStr = ConnectionSettings3.bfo.yX(val);
							return ConnectionSettings3.bfo.q(valStr, sqlDataType, scale);
						}
					case 12: {
							string valStr = ConnectionSettings3.bfo.yX(val);
							// The value is floored as a double before the integer conversion, so
							// 2.9 becomes 2 and -2.5 becomes -3; out-of-range values make Convert
							// throw OverflowException.
							double valDbl = System.Convert.ToDouble(val);
							return System.Convert.ToInt64(System.Math.Floor(valDbl));
						}
					case 11: {
							string valStr = ConnectionSettings3.bfo.yX(val);
							double valDbl = System.Convert.ToDouble(val);
							return System.Convert.ToInt32(System.Math.Floor(valDbl));
						}
					case 10: {
							string valStr = ConnectionSettings3.bfo.yX(val);
							double valDbl = System.Convert.ToDouble(val);
							return System.Convert.ToInt16(System.Math.Floor(valDbl));
						}
					case 16: {
							// IntervalValue is formatted by its AF kind: kind 1 as yyyy-MM-dd,
							// kind 2 with milliseconds only when Am() is nonzero, and other kinds
							// through bfo.yX.
							if (val is IntervalValue) {
								IntervalValue dateValue = (IntervalValue)val;
								if (1 == dateValue.AF()) {
									// DATE
									return dateValue.VA("yyyy-MM-dd");
								}
								if (2 == dateValue.AF()) {
									// TIME
									if (dateValue.Am() != 0) {
										return dateValue.VA("HH:mm:ss.fff");
									}
									return dateValue.VA("");
								}
								return ConnectionSettings3.bfo.yX(dateValue);
							}

							if (val is byte[]) {
								// 1252 is for latin1
								return System.Text.Encoding.GetEncoding(1252).GetString((byte[])val);
							}
							return ConnectionSettings3.bfo.yX(val);
						}
					case 9: {
							string valStr = ConnectionSettings3.bfo.yX(val).Trim();
							// Exactly 32 characters are regrouped 8-4-4-4-12 with hyphens, e.g.
							// "0123456789abcdef0123456789abcdef" becomes
							// "01234567-89ab-cdef-0123-456789abcdef"; any other length is returned
							// trimmed but unchanged.
							if (valStr.Length == 32) {
								string data1 = valStr.Substring(0, 8);
								string data2 = valStr.Substring(8, 4);
								string data3 = valStr.Substring(12, 4);
								string data4 = valStr.Substring(16, 4);
								string data5 = valStr.Substring(20);
								valStr = data1 + "-" + data2 + "-" + data3 + "-" + data4 + "-" + data5;
							}
							return valStr;
						}
					default: {
							string valStr = ConnectionSettings3.bfo.yX(val);
							return ConnectionSettings3.bfo.q(valStr, sqlDataType, scale);
						}
				}
			}
			return null;
		}

		public override EvdeFen.Sql.IFunctionArg Prepare(EvdeFen.Sql.IFunctionArg[] args) {
			int numArgs = args.Length;
			// Index 0 stays null; only arguments 1 to 3 with static bindings are copied, as the
			// Get helpers read indexes 1 to 3.
			object[] sqlDataType = new object[args.Length];
			bool fromRS = false;
			// A key flag on the first argument's dynamic binding is carried into the metadata as
			// fromRS.
			if (numArgs >= 1 && args[0].GetDynamicBinding() != null) {
				fromRS = args[0].GetDynamicBinding().GetIsKey();
			}
			if (numArgs >= 2 && args[1].GetStaticBinding() != null) {
				sqlDataType[1] = args[1].GetStaticBinding().GetOriginalValue();
			}
			if (numArgs >= 3 && args[2].GetStaticBinding() != null) {
				sqlDataType[2] = args[2].GetStaticBinding().GetOriginalValue();
			}
			if (numArgs >= 4 && args[3].GetStaticBinding() != null) {
				sqlDataType[3] = args[3].GetStaticBinding().GetOriginalValue();
			}
			int targetSqlType = GetTypeCode(sqlDataType);
			int scale = GetScale(sqlDataType);
			// A missing argument 2 (-1) is replaced by SqlTypeHelper.L for the target type, and a
			// missing argument 3 by SqlTypeHelper.b.
			if (scale < 0) {
				scale = SqlTypeHelper.L(targetSqlType);
			}
			int length = GetPrecision(sqlDataType);
			if (length < 0) {
				length = SqlTypeHelper.b(targetSqlType);
			}
			int maxLen = SqlTypeHelper.M(targetSqlType, scale);
			EvdeFen.Sql.MetaInfo metaInfo = new EvdeFen.Sql.MetaInfo(-1, "", "", "", "", "CAST", "CAST", targetSqlType, 0, scale, maxLen, length, false, false, false, true, true, fromRS, false, null, null, null);
			CastArgument functionArg = new CastArgument(metaInfo, null);
			return functionArg;
		}

		/// <summary>
		/// Indicates whether this function is evaluated only on the server side.
		/// Always return "true" if this function is allowed only on the server side.
		/// </summary>
		/// <returns>true if evaluates on the server side only</returns>
		public override bool IsServerSideFunction() {
			return serverSideOnly;
		}

		/// <summary>
		/// Indicates whether this function is a conversion function.
		/// </summary>
		/// <returns>true if this function is a convert</returns>
		public override bool IsValueFunction() {
			return true;
		}

		public static int[] GetTypeScalePrecision(EvdeFen.Sql.SqlFormulaColumn formula) {
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlExpression> args = formula.GetParameters();
			// Sized to the formula's argument count, so absent arguments make GetScale and
			// GetPrecision return -1; index 0 is never filled.
			object[] wrapped = new object[args.Size()];
			if (args.Size() >= 2) {
				wrapped[1] = args.Get(1).Evaluate().GetValueAsString(null);
			}
			if (args.Size() >= 3) {
				wrapped[2] = args.Get(2).Evaluate().GetValueAsInt(-1);
			}
			if (args.Size() >= 4) {
				wrapped[3] = args.Get(3).Evaluate().GetValueAsInt(-1);
			}
			// Order is type code, argument 2 via GetScale, then argument 3 via GetPrecision.
			return new int[] { GetTypeCode(wrapped), GetScale(wrapped), GetPrecision(wrapped) };
		}

		public static int GetTypeCode(object[] args) {
			// Requires argument 1 to be a string; matching ignores case through the lowercase
			// copy.
			string typeArg = ((string)args[1]).ToLower();
			string typeName;
			if (typeArg.Equals("varchar") || typeArg.Equals("string") || typeArg.Equals("nvarchar") || typeArg.Equals("nchar") || typeArg.Equals("char")) {
				typeName = "string";
			} else if (typeArg.Equals("tinyint")) {
				typeName = "tinyint";
			} else if (typeArg.StartsWith("short") || typeArg.Equals("smallint")) {
				typeName = "short";
			} else if (typeArg.StartsWith("int")) {
				typeName = "int";
			} else if (typeArg.Equals("long") || typeArg.Equals("bigint")) {
				typeName = "long";
			} else if (typeArg.Equals("real")) {
				typeName = "float";
			} else if (typeArg.Equals("double") || typeArg.Equals("float")) {
				typeName = "double";
			} else if (typeArg.Equals("decimal") || typeArg.Equals("numeric") || typeArg.Equals("number")) {
				typeName = "decimal";
			} else if (typeArg.Equals("bool") || typeArg.Equals("boolean")) {
				typeName = "boolean";
			} else if (typeArg.StartsWith("datetime") || typeArg.Equals("timestamp")) {
				typeName = "datetime";
			} else if (typeArg.StartsWith("date")) {
				typeName = "date";
			} else if (typeArg.Equals("time")) {
				typeName = "time";
			} else if (typeArg.Equals("guid") || typeArg.Equals("uuid")) {
				typeName = "uuid";
			} else if (typeArg.Equals("binary") || typeArg.Equals("varbinary") || typeArg.Equals("longvarbinary")) {
				throw MessageFormatter.I("sql:function", "{0} is not supported as a target type for CAST.", new object[1] {
					typeArg
				});
			} else {
				throw MessageFormatter.I("sql:function", "Unknown datatype: {0}.", new object[1] {
					typeArg
				});
			}

			return TypeNameMapper.n(typeName);
		}

		public static int GetScale(object[] args) {
			try {
				// Conversion failures are rethrown as a plain System.Exception carrying the
				// formatted message.
				return (args.Length >= 3) ? FunctionBase.Q.GetValueAsInt(args[2], -1) : -1;
			} catch (System.Exception e) {
				throw new System.Exception(ErrorFormatter.y(e));
			}
		}

		public static int GetPrecision(object[] args) {
			try {
				return (args.Length >= 4) ? FunctionBase.Q.GetValueAsInt(args[3], -1) : -1;
			} catch (System.Exception e) {
				throw new System.Exception(ErrorFormatter.y(e));
			}
		}
	}
}

/*
 * Turns a provider type code plus an optional column size, precision and scale (-1 or null meaning
 * "not given") into a ResultDataType descriptor, and reuses cached descriptor objects when the
 * attributes match. The static SharedInstance supplies the default descriptor for each known type
 * code, and only the null-connection constructor fills all of those defaults up front. Instances
 * built from a connection instead read size and precision limits from connection properties, and
 * their per-type caches start empty and fill on the first explicit request. ResolveDataType,
 * reached directly or through CreateDataType, throws when a required attribute is missing, while
 * BuildDataType fills the same gaps from defaults. Subclasses supply the default precision and
 * scale per type code.
 */
using System;
using EvdeFen.Sql;

namespace ProviderMetadata
{
	/// <summary>
	/// Concrete subclasses provide GetDefaultPrecision, GetDefaultScale and ResolveDataSize.
	/// Everything else here is driven by integer type codes, and -1 throughout stands for an
	/// attribute that was not given or not configured.
	/// </summary>
	internal abstract class ProviderDataTypeMap
	{
		/// <summary>
		/// Its descriptor fields are returned whenever a caller specifies nothing for a type, and
		/// GetColumnSize, GetPrecision and GetScale read them. It must be assigned, with those
		/// fields filled, before any such path runs, otherwise the field access dereferences null.
		/// </summary>
		protected internal static ProviderDataTypeMap SharedInstance;
		/// <summary>
		/// Holds one descriptor per supported type code. On the null-connection instance these are
		/// the defaults. On a connection-built instance they start null, the first explicit request
		/// for a type stores its descriptor here, and later requests with identical attributes get
		/// that same object back.
		/// </summary>
		private EvdeFen.Sql.ResultDataType tinyIntType;
		private EvdeFen.Sql.ResultDataType smallIntType;
		private EvdeFen.Sql.ResultDataType intType;
		private EvdeFen.Sql.ResultDataType bigIntType;
		private EvdeFen.Sql.ResultDataType floatType;
		private EvdeFen.Sql.ResultDataType doubleType;
		private EvdeFen.Sql.ResultDataType decimalType;
		private EvdeFen.Sql.ResultDataType booleanType;
		private EvdeFen.Sql.ResultDataType timeType;
		private EvdeFen.Sql.ResultDataType dateType;
		private EvdeFen.Sql.ResultDataType timestampType;
		private EvdeFen.Sql.ResultDataType stringType;
		private EvdeFen.Sql.ResultDataType keyStringType;
		private EvdeFen.Sql.ResultDataType binaryType;
		/// <summary>
		/// The int settings below come from connection properties. -1 is what the property readers
		/// return when no integer is obtained, and the resolve methods treat -1 as no limit or no
		/// override. On the null-connection path none of them is assigned, so they stay 0.
		/// </summary>
		protected internal int DefaultColumnSize;
		protected internal int BooleanColumnSize;
		protected internal int DateTimeColumnSize;
		protected internal int DateColumnSize;
		protected internal int TimeColumnSize;
		protected internal int DefaultDecimalPrecision;
		protected internal int DefaultDecimalScale;
		protected internal int DefaultTimestampScale;
		/// <summary>
		/// Cap for key string columns. A -1 from its own property triggers a second lookup in the
		/// constructor, so this field does not come from the property alone.
		/// </summary>
		protected internal int MaxKeyColumnSize;
		/// <summary>
		/// Upper bound for every string column size, both explicit and defaulted. The constructor
		/// also clamps DefaultColumnSize to it.
		/// </summary>
		protected internal int MaximumColumnSize;
		/// <summary>
		/// Precision cap for float, double and decimal results; -1 turns the cap off.
		/// </summary>
		protected internal int MaxPrecision;
		protected internal int DefaultDecimalDisplaySize;
		public abstract int ResolveDataSize(int dataType, int columnSize, bool isKey);
		
		/// <summary>
		/// Overrides are called from the null-connection constructor, which runs before any
		/// subclass constructor body, so they must not depend on state set in subclass
		/// constructors. GetDefaultScale is called the same way.
		/// </summary>
		protected internal abstract int GetDefaultPrecision(int dataType);
        
		protected internal abstract int GetDefaultScale(int dataType);
        
		/// <summary>
		/// The two branches are exclusive. A connection yields an instance with limits but empty
		/// caches. A null connection yields an instance with default descriptors but all numeric
		/// settings left at 0.
		/// </summary>
		protected internal ProviderDataTypeMap(ExtendedConnection connection)
		{
			bool flag = connection == null;
			if (!flag)
			{
				MaximumColumnSize = this.GetIntProperty(connection, "MaximumColumnSize");
				DefaultColumnSize = this.GetIntProperty(connection, "defaultcolumnsize");
				// If the provider reports a maximum (not -1) below its default string size, the
				// default is lowered to the maximum. For example, a maximum of 4000 and a default
				// of 8000 give DefaultColumnSize 4000. A default of -1 is left alone.
				flag = MaximumColumnSize == -1 || !(MaximumColumnSize < DefaultColumnSize);
				if (!flag)
				{
					DefaultColumnSize = MaximumColumnSize;
				}
				this.DefaultDecimalPrecision = this.GetIntProperty(connection, "defaultdecimalprecision");
				this.DefaultDecimalScale = this.GetIntProperty(connection, "defaultdecimalscale");
				DefaultTimestampScale = this.GetIntProperty(connection, "defaulttimestampscale");
				BooleanColumnSize = this.GetIntProperty(connection, "booleancolumnsize");
				DateTimeColumnSize = this.GetIntProperty(connection, "datetimecolumnsize");
				DateColumnSize = this.GetIntProperty(connection, "datecolumnsize");
				TimeColumnSize = this.GetIntProperty(connection, "timecolumnsize");
				// 28 is handed to StringUtil.ToInt as the fallback instead of -1. If that call
				// throws, GetIntPropertyOrDefault returns -1, which disables the precision cap.
				MaxPrecision = GetIntPropertyOrDefault(connection, "maxprecision", 28);
				// Assigns and tests in one expression. A -1 from the property makes the code take
				// the value from connection.QQ, passing DbOptions.MaxKeyColumnSize and 255.
				flag = !((MaxKeyColumnSize = this.GetIntProperty(connection, "MaxKeyColumnSize")) == -1);
				if (!flag)
				{
					MaxKeyColumnSize = connection.QQ(EvdeFen.Sql.DbOptions.MaxKeyColumnSize, 255);
				}
				DefaultDecimalDisplaySize = this.GetIntProperty(connection, "defaultdecimaldisplaysize");
			}
			else
			{
				// Constructor arguments are type code, column size, precision and scale, the same
				// order ResolveDataType uses. The sizes match GetDefaultColumnSize for each code,
				// except the key string. Precision and scale come from the subclass overrides.
				tinyIntType = new EvdeFen.Sql.ResultDataType(2, 1, GetDefaultPrecision(2), 0);
				smallIntType = new EvdeFen.Sql.ResultDataType(10, 2, GetDefaultPrecision(10), 0);
				intType = new EvdeFen.Sql.ResultDataType(11, 4, GetDefaultPrecision(11), 0);
				bigIntType = new EvdeFen.Sql.ResultDataType(12, 8, GetDefaultPrecision(12), 0);
				floatType = new EvdeFen.Sql.ResultDataType(15, 4, GetDefaultPrecision(15), 0);
				doubleType = new EvdeFen.Sql.ResultDataType(8, 8, GetDefaultPrecision(8), 0);
				decimalType = new EvdeFen.Sql.ResultDataType(7, 17, GetDefaultPrecision(7), GetDefaultScale(7));
				this.booleanType = new EvdeFen.Sql.ResultDataType(3, 1, GetDefaultPrecision(3), 0);
				// Time, date and timestamp carry precision 0. Strings and binary carry neither
				// precision nor scale.
				timeType = new EvdeFen.Sql.ResultDataType(17, 5, 0, GetDefaultScale(17));
				dateType = new EvdeFen.Sql.ResultDataType(5, 3, 0, 0);
				timestampType = new EvdeFen.Sql.ResultDataType(6, 8, 0, GetDefaultScale(6));
				stringType = new EvdeFen.Sql.ResultDataType(16, 2000, 0, 0);
				// Key strings get their own default of 255 instead of 2000. The string branches
				// return this object for key columns when no size is given.
				keyStringType = new EvdeFen.Sql.ResultDataType(16, 255, 0, 0);
				binaryType = new EvdeFen.Sql.ResultDataType(1, 2000, 0, 0);
			}
		}

		/// <summary>
		/// Accepts boxed ints, shorts, bytes or strings and converts each with ConvertToInt, so
		/// null becomes -1. All checking is left to ResolveDataType, so a missing required
		/// attribute throws.
		/// </summary>
		public EvdeFen.Sql.ResultDataType CreateDataType(int dataType, object columnSize, object precision, object scale, bool isKey)
		{
			int sizeValue = ConvertToInt(columnSize);
			int precisionValue = ConvertToInt(precision);
			int scaleValue = ConvertToInt(scale);
			EvdeFen.Sql.ResultDataType result = this.ResolveDataType(dataType, sizeValue, precisionValue, scaleValue, isKey);
			return result;
		}
		
		/// <summary>
		/// Strict resolver. If none of the attributes a type uses was given, the SharedInstance
		/// default is returned. Otherwise required attributes go through the Ensure methods, which
		/// throw on -1, and optional ones are filled from defaults. The result is this instance's
		/// cached descriptor for the type, created on first use, or a fresh object when the
		/// attributes differ from it.
		/// </summary>
		public EvdeFen.Sql.ResultDataType ResolveDataType(int dataType, int columnSize, int precision, int scale, bool isKey)
		{
			EvdeFen.Sql.ResultDataType shared, result;
			int typeCode = dataType;
			bool flag;
			switch (typeCode)
			{
				case 2:
					// Integer codes need a precision once anything is given, so a column size
					// alone throws in EnsurePrecision. Scale input is ignored and always stored as
					// 0.
					flag = columnSize != -1 || !(precision == -1);
					if (!flag)
					{
						result = SharedInstance.tinyIntType;
					}
					else
					{
						EnsurePrecision(precision, dataType);
						flag = !(columnSize == -1);
						if (!flag)
						{
							columnSize = this.GetDefaultColumnSize(dataType);
						}
						// The first explicit request seeds the cache, so the comparison just below
						// returns that same object. For example, precision 3 with no size on a
						// fresh instance stores (2, 1, 3, 0). A later request with precision 5
						// gets a new, uncached (2, 1, 5, 0).
						flag = !(tinyIntType == null);
						if (!flag)
						{
							tinyIntType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
						flag = tinyIntType.ColumnSize != columnSize || !(tinyIntType.Precision == precision);
						if (!flag)
						{
							result = tinyIntType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
					}
					break;
				// Same flow as the tinyint case, using the smallint cache and default size 2.
				case 10:
					flag = columnSize != -1 || !(precision == -1);
					if (!flag)
					{
						result = SharedInstance.smallIntType;
					}
					else
					{
						EnsurePrecision(precision, dataType);
						flag = !(columnSize == -1);
						if (!flag)
						{
							columnSize = this.GetDefaultColumnSize(dataType);
						}
						flag = !(smallIntType == null);
						if (!flag)
						{
							smallIntType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
						flag = smallIntType.ColumnSize != columnSize || !(smallIntType.Precision == precision);
						if (!flag)
						{
							result = smallIntType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
					}
					break;
				// Same flow again, with the int cache and default size 4.
				case 11:
					flag = columnSize != -1 || !(precision == -1);
					if (!flag)
					{
						result = SharedInstance.intType;
					}
					else
					{
						EnsurePrecision(precision, dataType);
						flag = !(columnSize == -1);
						if (!flag)
						{
							columnSize = this.GetDefaultColumnSize(dataType);
						}
						flag = !(intType == null);
						if (!flag)
						{
							intType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
						flag = intType.ColumnSize != columnSize || !(intType.Precision == precision);
						if (!flag)
						{
							result = intType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
					}
					break;
				// Same flow again, with the bigint cache and default size 8.
				case 12:
					flag = columnSize != -1 || !(precision == -1);
					if (!flag)
					{
						result = SharedInstance.bigIntType;
					}
					else
					{
						EnsurePrecision(precision, dataType);
						flag = !(columnSize == -1);
						if (!flag)
						{
							columnSize = this.GetDefaultColumnSize(dataType);
						}
						flag = !(bigIntType == null);
						if (!flag)
						{
							bigIntType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
						flag = bigIntType.ColumnSize != columnSize || !(bigIntType.Precision == precision);
						if (!flag)
						{
							result = bigIntType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
					}
					break;
				case 15:
					// When nothing is given, the shared float default is returned unchanged unless
					// a cap is set and the default exceeds it. In that case the default's size and
					// the cap become explicit values and fall through. For example, a shared
					// precision of 53 with MaxPrecision 28 continues as size 4, precision 28.
					flag = columnSize != -1 || !(precision == -1);
					if (!flag)
					{
						shared = SharedInstance.floatType;
						flag = MaxPrecision == -1 || !(shared.Precision > MaxPrecision);
						if (!flag)
						{
							columnSize = shared.ColumnSize;
							precision = MaxPrecision;
						}
						else
						{
							result = shared;
							break;
						}
					}
					// Both explicit input and the capped default reach this point. The capped
					// default already has a precision, so the check passes for it.
					EnsurePrecision(precision, dataType);
					flag = !(columnSize == -1);
					if (!flag)
					{
						columnSize = this.GetDefaultColumnSize(dataType);
					}
					// Explicit precision is capped too. For example, precision 40 with
					// MaxPrecision 28 becomes 28 before the cache comparison, so the cache stores
					// the capped value.
					flag = MaxPrecision == -1 || !(precision > MaxPrecision);
					if (!flag)
					{
						precision = MaxPrecision;
					}
					flag = !(floatType == null);
					if (!flag)
					{
						floatType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
					}
					flag = floatType.ColumnSize != columnSize || !(floatType.Precision == precision);
					if (!flag)
					{
						result = floatType;
					}
					else
					{
						result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
					}
					break;
				// Identical to the float case, using the double cache and default size 8.
				case 8:
					flag = columnSize != -1 || !(precision == -1);
					if (!flag)
					{
						shared = SharedInstance.doubleType;
						flag = MaxPrecision == -1 || !(shared.Precision > MaxPrecision);
						if (!flag)
						{
							columnSize = shared.ColumnSize;
							precision = MaxPrecision;
						}
						else
						{
							result = shared;
							break;
						}
					}
					EnsurePrecision(precision, dataType);
					flag = !(columnSize == -1);
					if (!flag)
					{
						columnSize = this.GetDefaultColumnSize(dataType);
					}
					flag = MaxPrecision == -1 || !(precision > MaxPrecision);
					if (!flag)
					{
						precision = MaxPrecision;
					}
					flag = !(doubleType == null);
					if (!flag)
					{
						doubleType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
					}
					flag = doubleType.ColumnSize != columnSize || !(doubleType.Precision == precision);
					if (!flag)
					{
						result = doubleType;
					}
					else
					{
						result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
					}
					break;
				case 7:
					// Decimal uses all three attributes, and the shared default is returned only
					// when all three are -1 and no configured default overrides it.
					flag = columnSize != -1 || precision != -1 || !(scale == -1);
					if (!flag)
					{
						shared = SharedInstance.decimalType;
						// Configured decimal defaults replace the shared precision and scale only
						// when set (above -1) and different. An equal value leaves the parameter
						// at -1, so the shared object can still be returned.
						flag = this.DefaultDecimalPrecision <= -1 || shared.Precision == this.DefaultDecimalPrecision;
						if (!flag)
						{
							precision = this.DefaultDecimalPrecision;
						}
						flag = this.DefaultDecimalScale <= -1 || shared.Scale == this.DefaultDecimalScale;
						if (!flag)
						{
							scale = this.DefaultDecimalScale;
						}
						// The cap is applied to the shared precision only when no configured
						// precision already took its place.
						flag = precision != -1 || MaxPrecision == -1 || !(shared.Precision > MaxPrecision);
						if (!flag)
						{
							precision = MaxPrecision;
						}
						// If everything is still -1, nothing overrode the default, so the shared
						// object itself is returned.
						flag = columnSize != -1 || precision != -1 || !(scale == -1);
						if (!flag)
						{
							result = shared;
							break;
						}
						// Any attribute still -1 is filled here so the common checks below pass.
						// For example, a shared precision of 18, DefaultDecimalPrecision 38, no
						// default scale and MaxPrecision 28 give size 17, scale from
						// GetDefaultScale(7), and precision 38, which the cap below lowers to 28.
						flag = !(columnSize == -1);
						if (!flag)
						{
							columnSize = this.GetDefaultColumnSize(7);
						}
						flag = !(precision == -1);
						if (!flag)
						{
							precision = GetDefaultPrecision(7);
						}
						flag = !(scale == -1);
						if (!flag)
						{
							scale = GetDefaultScale(7);
						}
					}
					// Explicit decimal input must carry both precision and scale. A decimal given
					// only a column size throws here, as does a default override that still yields
					// -1.
					EnsurePrecisionAndScale(precision, scale, dataType);
					flag = !(columnSize == -1);
					if (!flag)
					{
						columnSize = this.GetDefaultColumnSize(dataType);
					}
					flag = MaxPrecision == -1 || !(precision > MaxPrecision);
					if (!flag)
					{
						precision = MaxPrecision;
					}
					flag = !(decimalType == null);
					if (!flag)
					{
						decimalType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, scale);
					}
					// The decimal cache matches on all three attributes, not just size and
					// precision.
					flag = decimalType.ColumnSize != columnSize || decimalType.Precision != precision || !(decimalType.Scale == scale);
					if (!flag)
					{
						result = decimalType;
					}
					else
					{
						result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, scale);
					}
					break;
				case 3:
					// Boolean reverses the integer rule: column size is required and precision is
					// filled from the default. Scale is ignored.
					flag = columnSize != -1 || !(precision == -1);
					if (!flag)
					{
						result = SharedInstance.booleanType;
					}
					else
					{
						EnsureColumnSize(columnSize, dataType);
						flag = !(precision == -1);
						if (!flag)
						{
							precision = GetDefaultPrecision(dataType);
						}
						flag = !(this.booleanType == null);
						if (!flag)
						{
							this.booleanType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
						flag = this.booleanType.ColumnSize != columnSize || !(this.booleanType.Precision == precision);
						if (!flag)
						{
							result = this.booleanType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, 0);
						}
					}
					break;
				case 17:
					// Time uses column size and scale. Scale is required once either is given,
					// precision input is ignored, and 0 is stored as precision.
					flag = columnSize != -1 || !(scale == -1);
					if (!flag)
					{
						result = SharedInstance.timeType;
					}
					else
					{
						EnsureScale(scale, dataType);
						flag = !(columnSize == -1);
						if (!flag)
						{
							columnSize = this.GetDefaultColumnSize(dataType);
						}
						flag = !(timeType == null);
						if (!flag)
						{
							timeType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, scale);
						}
						flag = timeType.ColumnSize != columnSize || !(timeType.Scale == scale);
						if (!flag)
						{
							result = timeType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, scale);
						}
					}
					break;
				case 5:
					// Date requires column size and defaults the scale, the reverse of time. The
					// precision argument is ignored.
					flag = columnSize != -1 || !(scale == -1);
					if (!flag)
					{
						result = SharedInstance.dateType;
					}
					else
					{
						EnsureColumnSize(columnSize, dataType);
						flag = !(scale == -1);
						if (!flag)
						{
							scale = GetDefaultScale(dataType);
						}
						flag = !(dateType == null);
						if (!flag)
						{
							dateType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, scale);
						}
						flag = dateType.ColumnSize != columnSize || !(dateType.Scale == scale);
						if (!flag)
						{
							result = dateType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, scale);
						}
					}
					break;
				case 6:
					// When nothing is given, a configured DefaultTimestampScale (above -1) always
					// turns the request into an explicit one using the shared size, even if it
					// equals the shared scale. For example, DefaultTimestampScale 3 with the
					// shared size 8 gives (6, 8, 0, 3), seeded into or compared with this
					// instance's cache.
					flag = columnSize != -1 || !(scale == -1);
					if (!flag)
					{
						shared = SharedInstance.timestampType;
						flag = DefaultTimestampScale <= -1;
						if (!flag)
						{
							columnSize = shared.ColumnSize;
							scale = DefaultTimestampScale;
						}
						else
						{
							result = SharedInstance.timestampType;
							break;
						}
					}
					EnsureScale(scale, dataType);
					flag = !(columnSize == -1);
					if (!flag)
					{
						columnSize = this.GetDefaultColumnSize(dataType);
					}
					flag = !(timestampType == null);
					if (!flag)
					{
						timestampType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, scale);
					}
					flag = timestampType.ColumnSize != columnSize || !(timestampType.Scale == scale);
					if (!flag)
					{
						result = timestampType;
					}
					else
					{
						result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, scale);
					}
					break;
				// Strings use only column size, and precision and scale are ignored. isKey selects
				// the key size limit and the separate key cache.
				case 16:
					flag = !(columnSize == -1);
					if (!flag)
					{
						// When the connection supplied a default size, unspecified strings are
						// sized from it and are not cached. Key columns get the default if it fits
						// MaxKeyColumnSize, otherwise MaxKeyColumnSize. Non-key columns always get
						// a new descriptor with the default.
						flag = DefaultColumnSize == -1;
						if (!flag)
						{
							flag = !isKey;
							if (!flag)
							{
								flag = DefaultColumnSize <= MaxKeyColumnSize;
								if (!flag)
								{
									// The shared key default is reused only if it already has
									// exactly MaxKeyColumnSize. For example, DefaultColumnSize
									// 4000 with MaxKeyColumnSize 900 and the 255 key default gives
									// a new (16, 900, 0, 0).
									flag = !(SharedInstance.keyStringType.ColumnSize == MaxKeyColumnSize);
									if (!flag)
									{
										result = SharedInstance.keyStringType;
									}
									else
									{
										result = new EvdeFen.Sql.ResultDataType(dataType, MaxKeyColumnSize, 0, 0);
									}
								}
								else
								{
									result = new EvdeFen.Sql.ResultDataType(dataType, DefaultColumnSize, 0, 0);
								}
							}
							else
							{
								result = new EvdeFen.Sql.ResultDataType(dataType, DefaultColumnSize, 0, 0);
							}
						}
						else
						{
							// With no configured default size, the shared key and non-key defaults
							// are used, shrunk to the limits when they exceed them. For example,
							// the 255 key default with MaxKeyColumnSize 100 gives a new (16, 100,
							// 0, 0).
							flag = !isKey;
							if (!flag)
							{
								flag = SharedInstance.keyStringType.ColumnSize <= MaxKeyColumnSize;
								if (!flag)
								{
									result = new EvdeFen.Sql.ResultDataType(dataType, MaxKeyColumnSize, 0, 0);
								}
								else
								{
									flag = MaximumColumnSize == -1 || !(SharedInstance.keyStringType.ColumnSize > MaximumColumnSize);
									if (!flag)
									{
										result = new EvdeFen.Sql.ResultDataType(dataType, MaximumColumnSize, 0, 0);
									}
									else
									{
										result = SharedInstance.keyStringType;
									}
								}
							}
							else
							{
								// Non-key case: the 2000 shared default with MaximumColumnSize
								// 1000 gives a new (16, 1000, 0, 0). A MaximumColumnSize of -1
								// returns the shared object.
								flag = MaximumColumnSize == -1 || !(SharedInstance.stringType.ColumnSize > MaximumColumnSize);
								if (!flag)
								{
									result = new EvdeFen.Sql.ResultDataType(dataType, MaximumColumnSize, 0, 0);
								}
								else
								{
									result = SharedInstance.stringType;
								}
							}
						}
					}
					else
					{
						EnsureColumnSize(columnSize, dataType);
						// Explicit sizes are clamped first to MaximumColumnSize and then, for
						// keys, to MaxKeyColumnSize. For example, 5000 with limits 4000 and 900
						// becomes 900 for a key and 4000 otherwise.
						flag = MaximumColumnSize == -1 || !(MaximumColumnSize < columnSize);
						if (!flag)
						{
							columnSize = MaximumColumnSize;
						}
						flag = !isKey;
						if (!flag)
						{
							flag = columnSize <= MaxKeyColumnSize;
							if (!flag)
							{
								columnSize = MaxKeyColumnSize;
							}
							// Key and non-key strings have separate caches, so the same size can
							// be cached in both.
							flag = !(keyStringType == null);
							if (!flag)
							{
								keyStringType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, 0);
							}
							flag = !(keyStringType.ColumnSize == columnSize);
							if (!flag)
							{
								result = keyStringType;
							}
							else
							{
								result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, 0);
							}
						}
						else
						{
							flag = !(stringType == null);
							if (!flag)
							{
								stringType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, 0);
							}
							flag = !(stringType.ColumnSize == columnSize);
							if (!flag)
							{
								result = stringType;
							}
							else
							{
								result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, 0);
							}
						}
					}
					break;
				case 1:
					// Binary uses only column size. With none given the shared default is
					// returned, and a given size is not limited by MaximumColumnSize.
					flag = !(columnSize == -1);
					if (!flag)
					{
						result = SharedInstance.binaryType;
					}
					else
					{
						EnsureColumnSize(columnSize, dataType);
						flag = !(binaryType == null);
						if (!flag)
						{
							binaryType = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, 0);
						}
						flag = !(binaryType.ColumnSize == columnSize);
						if (!flag)
						{
							result = binaryType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, 0, 0);
						}
					}
					break;
				default:
					// Unknown type codes are never cached. Each missing attribute is filled from
					// the defaults (size 17 for code 21, 2000 for other unlisted codes), and a new
					// descriptor is built every time.
					flag = !(columnSize == -1);
					if (!flag)
					{
						columnSize = this.GetDefaultColumnSize(dataType);
					}
					flag = !(precision == -1);
					if (!flag)
					{
						precision = GetDefaultPrecision(dataType);
					}
					flag = !(scale == -1);
					if (!flag)
					{
						scale = GetDefaultScale(dataType);
					}
					result = new EvdeFen.Sql.ResultDataType(dataType, columnSize, precision, scale);
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Lenient counterpart of CreateDataType, with the same conversion, shared defaults,
		/// caches, caps and string limits. Where ResolveDataType would throw, this fills the value
		/// from GetDefaultPrecision, GetDefaultScale or GetDefaultColumnSize instead. For example,
		/// type 11 with only size 4 yields (11, 4, GetDefaultPrecision(11), 0). The two switches
		/// repeat the same rules, so they need to change together.
		/// </summary>
		public EvdeFen.Sql.ResultDataType BuildDataType(int dataType, object columnSize, object precision, object scale, bool isKey)
		{
			int sizeValue = ConvertToInt(columnSize);
			int precisionValue = ConvertToInt(precision);
			int scaleValue = ConvertToInt(scale);
			EvdeFen.Sql.ResultDataType shared, result;
			int typeCode = dataType;
			bool flag;
			switch (typeCode)
			{
				case 2:
					flag = sizeValue != -1 || !(precisionValue == -1);
					if (!flag)
					{
						result = SharedInstance.tinyIntType;
					}
					else
					{
						// A missing precision is filled from the subclass default rather than
						// rejected. The size lookup that follows does not depend on it.
						flag = !(precisionValue == -1);
						if (!flag)
						{
							precisionValue = GetDefaultPrecision(dataType);
						}
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = !(tinyIntType == null);
						if (!flag)
						{
							tinyIntType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
						flag = tinyIntType.ColumnSize != sizeValue || !(tinyIntType.Precision == precisionValue);
						if (!flag)
						{
							result = tinyIntType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
					}
					break;
				case 10:
					flag = sizeValue != -1 || !(precisionValue == -1);
					if (!flag)
					{
						result = SharedInstance.smallIntType;
					}
					else
					{
						flag = !(precisionValue == -1);
						if (!flag)
						{
							precisionValue = GetDefaultPrecision(dataType);
						}
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = !(smallIntType == null);
						if (!flag)
						{
							smallIntType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
						flag = smallIntType.ColumnSize != sizeValue || !(smallIntType.Precision == precisionValue);
						if (!flag)
						{
							result = smallIntType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
					}
					break;
				case 11:
					flag = sizeValue != -1 || !(precisionValue == -1);
					if (!flag)
					{
						result = SharedInstance.intType;
					}
					else
					{
						flag = !(precisionValue == -1);
						if (!flag)
						{
							precisionValue = GetDefaultPrecision(dataType);
						}
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = !(intType == null);
						if (!flag)
						{
							intType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
						flag = intType.ColumnSize != sizeValue || !(intType.Precision == precisionValue);
						if (!flag)
						{
							result = intType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
					}
					break;
				case 12:
					flag = sizeValue != -1 || !(precisionValue == -1);
					if (!flag)
					{
						result = SharedInstance.bigIntType;
					}
					else
					{
						flag = !(precisionValue == -1);
						if (!flag)
						{
							precisionValue = GetDefaultPrecision(dataType);
						}
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = !(bigIntType == null);
						if (!flag)
						{
							bigIntType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
						flag = bigIntType.ColumnSize != sizeValue || !(bigIntType.Precision == precisionValue);
						if (!flag)
						{
							result = bigIntType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
					}
					break;
				case 15:
					flag = sizeValue != -1 || !(precisionValue == -1);
					if (!flag)
					{
						shared = SharedInstance.floatType;
						flag = MaxPrecision == -1 || !(shared.Precision > MaxPrecision);
						if (!flag)
						{
							sizeValue = shared.ColumnSize;
							precisionValue = MaxPrecision;
						}
						else
						{
							result = shared;
							break;
						}
					}
					// A float given only a column size gets the subclass default precision, which
					// the cap below can still lower.
					flag = !(precisionValue == -1);
					if (!flag)
					{
						precisionValue = GetDefaultPrecision(dataType);
					}
					flag = !(sizeValue == -1);
					if (!flag)
					{
						sizeValue = this.GetDefaultColumnSize(dataType);
					}
					flag = MaxPrecision == -1 || !(precisionValue > MaxPrecision);
					if (!flag)
					{
						precisionValue = MaxPrecision;
					}
					flag = !(floatType == null);
					if (!flag)
					{
						floatType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
					}
					flag = floatType.ColumnSize != sizeValue || !(floatType.Precision == precisionValue);
					if (!flag)
					{
						result = floatType;
					}
					else
					{
						result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
					}
					break;
				case 8:
					flag = sizeValue != -1 || !(precisionValue == -1);
					if (!flag)
					{
						shared = SharedInstance.doubleType;
						flag = MaxPrecision == -1 || !(shared.Precision > MaxPrecision);
						if (!flag)
						{
							sizeValue = shared.ColumnSize;
							precisionValue = MaxPrecision;
						}
						else
						{
							result = shared;
							break;
						}
					}
					// Same leniency for double: a missing precision comes from
					// GetDefaultPrecision(8) before the cap.
					flag = !(precisionValue == -1);
					if (!flag)
					{
						precisionValue = GetDefaultPrecision(dataType);
					}
					flag = !(sizeValue == -1);
					if (!flag)
					{
						sizeValue = this.GetDefaultColumnSize(dataType);
					}
					flag = MaxPrecision == -1 || !(precisionValue > MaxPrecision);
					if (!flag)
					{
						precisionValue = MaxPrecision;
					}
					flag = !(doubleType == null);
					if (!flag)
					{
						doubleType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
					}
					flag = doubleType.ColumnSize != sizeValue || !(doubleType.Precision == precisionValue);
					if (!flag)
					{
						result = doubleType;
					}
					else
					{
						result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
					}
					break;
				case 7:
					flag = sizeValue != -1 || precisionValue != -1 || !(scaleValue == -1);
					if (!flag)
					{
						shared = SharedInstance.decimalType;
						flag = this.DefaultDecimalPrecision <= -1 || shared.Precision == this.DefaultDecimalPrecision;
						if (!flag)
						{
							precisionValue = this.DefaultDecimalPrecision;
						}
						flag = this.DefaultDecimalScale <= -1 || shared.Scale == this.DefaultDecimalScale;
						if (!flag)
						{
							scaleValue = this.DefaultDecimalScale;
						}
						flag = precisionValue != -1 || MaxPrecision == -1 || !(shared.Precision > MaxPrecision);
						if (!flag)
						{
							precisionValue = MaxPrecision;
						}
						flag = sizeValue != -1 || precisionValue != -1 || !(scaleValue == -1);
						if (!flag)
						{
							result = shared;
							break;
						}
					}
					// A decimal with gaps is completed rather than rejected. For example, size 20
					// alone gives (7, 20, GetDefaultPrecision(7) capped to MaxPrecision,
					// GetDefaultScale(7)).
					flag = !(precisionValue == -1);
					if (!flag)
					{
						precisionValue = GetDefaultPrecision(dataType);
					}
					flag = !(scaleValue == -1);
					if (!flag)
					{
						scaleValue = GetDefaultScale(dataType);
					}
					flag = !(sizeValue == -1);
					if (!flag)
					{
						sizeValue = this.GetDefaultColumnSize(dataType);
					}
					flag = MaxPrecision == -1 || !(precisionValue > MaxPrecision);
					if (!flag)
					{
						precisionValue = MaxPrecision;
					}
					flag = !(decimalType == null);
					if (!flag)
					{
						decimalType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, scaleValue);
					}
					flag = decimalType.ColumnSize != sizeValue || decimalType.Precision != precisionValue || !(decimalType.Scale == scaleValue);
					if (!flag)
					{
						result = decimalType;
					}
					else
					{
						result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, scaleValue);
					}
					break;
				case 3:
					flag = sizeValue != -1 || !(precisionValue == -1);
					if (!flag)
					{
						result = SharedInstance.booleanType;
					}
					else
					{
						// A boolean missing its column size gets 1 from GetDefaultColumnSize
						// instead of an exception.
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = !(precisionValue == -1);
						if (!flag)
						{
							precisionValue = GetDefaultPrecision(dataType);
						}
						flag = !(this.booleanType == null);
						if (!flag)
						{
							this.booleanType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
						flag = this.booleanType.ColumnSize != sizeValue || !(this.booleanType.Precision == precisionValue);
						if (!flag)
						{
							result = this.booleanType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, 0);
						}
					}
					break;
				case 17:
					flag = sizeValue != -1 || !(scaleValue == -1);
					if (!flag)
					{
						result = SharedInstance.timeType;
					}
					else
					{
						// A time with only a size gets its scale from GetDefaultScale(17) instead
						// of failing.
						flag = !(scaleValue == -1);
						if (!flag)
						{
							scaleValue = GetDefaultScale(dataType);
						}
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = !(timeType == null);
						if (!flag)
						{
							timeType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, scaleValue);
						}
						flag = timeType.ColumnSize != sizeValue || !(timeType.Scale == scaleValue);
						if (!flag)
						{
							result = timeType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, scaleValue);
						}
					}
					break;
				case 5:
					flag = sizeValue != -1 || !(scaleValue == -1);
					if (!flag)
					{
						result = SharedInstance.dateType;
					}
					else
					{
						// A date with only a scale gets size 3.
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = !(scaleValue == -1);
						if (!flag)
						{
							scaleValue = GetDefaultScale(dataType);
						}
						flag = !(dateType == null);
						if (!flag)
						{
							dateType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, scaleValue);
						}
						flag = dateType.ColumnSize != sizeValue || !(dateType.Scale == scaleValue);
						if (!flag)
						{
							result = dateType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, scaleValue);
						}
					}
					break;
				case 6:
					flag = sizeValue != -1 || !(scaleValue == -1);
					if (!flag)
					{
						shared = SharedInstance.timestampType;
						flag = DefaultTimestampScale <= -1;
						if (!flag)
						{
							sizeValue = shared.ColumnSize;
							scaleValue = DefaultTimestampScale;
						}
						else
						{
							result = SharedInstance.timestampType;
							break;
						}
					}
					// As in ResolveDataType, a configured DefaultTimestampScale turns the
					// unspecified case into an explicit (8, that scale) request. Otherwise a
					// missing scale now comes from GetDefaultScale(6).
					flag = !(scaleValue == -1);
					if (!flag)
					{
						scaleValue = GetDefaultScale(dataType);
					}
					flag = !(sizeValue == -1);
					if (!flag)
					{
						sizeValue = this.GetDefaultColumnSize(dataType);
					}
					flag = !(timestampType == null);
					if (!flag)
					{
						timestampType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, scaleValue);
					}
					flag = timestampType.ColumnSize != sizeValue || !(timestampType.Scale == scaleValue);
					if (!flag)
					{
						result = timestampType;
					}
					else
					{
						result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, scaleValue);
					}
					break;
				// String handling matches ResolveDataType, including the key and MaximumColumnSize
				// limits, because a string has only a column size and an unspecified size was
				// already served from defaults there.
				case 16:
					flag = !(sizeValue == -1);
					if (!flag)
					{
						flag = DefaultColumnSize == -1;
						if (!flag)
						{
							flag = !isKey;
							if (!flag)
							{
								flag = DefaultColumnSize <= MaxKeyColumnSize;
								if (!flag)
								{
									flag = !(SharedInstance.keyStringType.ColumnSize == MaxKeyColumnSize);
									if (!flag)
									{
										result = SharedInstance.keyStringType;
									}
									else
									{
										result = new EvdeFen.Sql.ResultDataType(dataType, MaxKeyColumnSize, 0, 0);
									}
								}
								else
								{
									result = new EvdeFen.Sql.ResultDataType(dataType, DefaultColumnSize, 0, 0);
								}
							}
							else
							{
								result = new EvdeFen.Sql.ResultDataType(dataType, DefaultColumnSize, 0, 0);
							}
						}
						else
						{
							flag = !isKey;
							if (!flag)
							{
								flag = SharedInstance.keyStringType.ColumnSize <= MaxKeyColumnSize;
								if (!flag)
								{
									result = new EvdeFen.Sql.ResultDataType(dataType, MaxKeyColumnSize, 0, 0);
								}
								else
								{
									flag = MaximumColumnSize == -1 || !(SharedInstance.keyStringType.ColumnSize > MaximumColumnSize);
									if (!flag)
									{
										result = new EvdeFen.Sql.ResultDataType(dataType, MaximumColumnSize, 0, 0);
									}
									else
									{
										result = SharedInstance.keyStringType;
									}
								}
							}
							else
							{
								flag = MaximumColumnSize == -1 || !(SharedInstance.stringType.ColumnSize > MaximumColumnSize);
								if (!flag)
								{
									result = new EvdeFen.Sql.ResultDataType(dataType, MaximumColumnSize, 0, 0);
								}
								else
								{
									result = SharedInstance.stringType;
								}
							}
						}
					}
					else
					{
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = MaximumColumnSize == -1 || !(MaximumColumnSize < sizeValue);
						if (!flag)
						{
							sizeValue = MaximumColumnSize;
						}
						flag = !isKey;
						if (!flag)
						{
							flag = sizeValue <= MaxKeyColumnSize;
							if (!flag)
							{
								sizeValue = MaxKeyColumnSize;
							}
							flag = !(keyStringType == null);
							if (!flag)
							{
								keyStringType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, 0);
							}
							flag = !(keyStringType.ColumnSize == sizeValue);
							if (!flag)
							{
								result = keyStringType;
							}
							else
							{
								result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, 0);
							}
						}
						else
						{
							flag = !(stringType == null);
							if (!flag)
							{
								stringType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, 0);
							}
							flag = !(stringType.ColumnSize == sizeValue);
							if (!flag)
							{
								result = stringType;
							}
							else
							{
								result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, 0);
							}
						}
					}
					break;
				// Binary behaves as in ResolveDataType: no size returns the shared default, and
				// any given size is used as is.
				case 1:
					flag = !(sizeValue == -1);
					if (!flag)
					{
						result = SharedInstance.binaryType;
					}
					else
					{
						flag = !(sizeValue == -1);
						if (!flag)
						{
							sizeValue = this.GetDefaultColumnSize(dataType);
						}
						flag = !(binaryType == null);
						if (!flag)
						{
							binaryType = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, 0);
						}
						flag = !(binaryType.ColumnSize == sizeValue);
						if (!flag)
						{
							result = binaryType;
						}
						else
						{
							result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, 0, 0);
						}
					}
					break;
				// Unknown codes get a fresh descriptor with defaults filled, exactly as in
				// ResolveDataType.
				default:
					flag = !(sizeValue == -1);
					if (!flag)
					{
						sizeValue = this.GetDefaultColumnSize(dataType);
					}
					flag = !(precisionValue == -1);
					if (!flag)
					{
						precisionValue = GetDefaultPrecision(dataType);
					}
					flag = !(scaleValue == -1);
					if (!flag)
					{
						scaleValue = GetDefaultScale(dataType);
					}
					result = new EvdeFen.Sql.ResultDataType(dataType, sizeValue, precisionValue, scaleValue);
					break;
			}
			return result;
		}

		/// <summary>
		/// Reports the SharedInstance default size and ignores connection limits and key status, so
		/// strings report the non-key default. Unlisted codes report 2000.
		/// </summary>
		public int GetColumnSize(int dataType)
		{
			int result;
			int typeCode = dataType;
			switch (typeCode)
			{
				case 2:
					result = SharedInstance.tinyIntType.ColumnSize;
					break;
				case 10:
					result = SharedInstance.smallIntType.ColumnSize;
					break;
				case 11:
					result = SharedInstance.intType.ColumnSize;
					break;
				case 12:
					result = SharedInstance.bigIntType.ColumnSize;
					break;
				case 15:
					result = SharedInstance.floatType.ColumnSize;
					break;
				case 8:
					result = SharedInstance.doubleType.ColumnSize;
					break;
				case 7:
					result = SharedInstance.decimalType.ColumnSize;
					break;
				case 3:
					result = SharedInstance.booleanType.ColumnSize;
					break;
				case 17:
					result = SharedInstance.timeType.ColumnSize;
					break;
				case 5:
					result = SharedInstance.dateType.ColumnSize;
					break;
				case 6:
					result = SharedInstance.timestampType.ColumnSize;
					break;
				case 16:
					result = SharedInstance.stringType.ColumnSize;
					break;
				case 1:
					result = SharedInstance.binaryType.ColumnSize;
					break;
				default:
					result = 2000;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Reports the SharedInstance default precision. Unlisted codes report 0. Time, date,
		/// timestamp, string and binary report the 0 stored at construction.
		/// </summary>
		public int GetPrecision(int dataType)
		{
			int result;
			int typeCode = dataType;
			switch (typeCode)
			{
				case 2:
					result = SharedInstance.tinyIntType.Precision;
					break;
				case 10:
					result = SharedInstance.smallIntType.Precision;
					break;
				case 11:
					result = SharedInstance.intType.Precision;
					break;
				case 12:
					result = SharedInstance.bigIntType.Precision;
					break;
				case 15:
					result = SharedInstance.floatType.Precision;
					break;
				case 8:
					result = SharedInstance.doubleType.Precision;
					break;
				case 7:
					result = SharedInstance.decimalType.Precision;
					break;
				case 3:
					result = SharedInstance.booleanType.Precision;
					break;
				case 17:
					result = SharedInstance.timeType.Precision;
					break;
				case 5:
					result = SharedInstance.dateType.Precision;
					break;
				case 6:
					result = SharedInstance.timestampType.Precision;
					break;
				case 16:
					result = SharedInstance.stringType.Precision;
					break;
				case 1:
					result = SharedInstance.binaryType.Precision;
					break;
				default:
					result = 0;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Reports the SharedInstance default scale. Unlisted codes report 0, as do the integer,
		/// float, boolean, string and binary defaults built with scale 0.
		/// </summary>
		public int GetScale(int dataType)
		{
			int result;
			int typeCode = dataType;
			switch (typeCode)
			{
				case 2:
					result = SharedInstance.tinyIntType.Scale;
					break;
				case 10:
					result = SharedInstance.smallIntType.Scale;
					break;
				case 11:
					result = SharedInstance.intType.Scale;
					break;
				case 12:
					result = SharedInstance.bigIntType.Scale;
					break;
				case 15:
					result = SharedInstance.floatType.Scale;
					break;
				case 8:
					result = SharedInstance.doubleType.Scale;
					break;
				case 7:
					result = SharedInstance.decimalType.Scale;
					break;
				case 3:
					result = SharedInstance.booleanType.Scale;
					break;
				case 17:
					result = SharedInstance.timeType.Scale;
					break;
				case 5:
					result = SharedInstance.dateType.Scale;
					break;
				case 6:
					result = SharedInstance.timestampType.Scale;
					break;
				case 16:
					result = SharedInstance.stringType.Scale;
					break;
				case 1:
					result = SharedInstance.binaryType.Scale;
					break;
				default:
					result = 0;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Fixed fallback sizes per type code, the same sizes the null-connection constructor gives
		/// the shared defaults. Code 21 shares decimal's 17, and binary (1) and any other code fall
		/// to 2000.
		/// </summary>
		protected internal int GetDefaultColumnSize(int dataType)
		{
			int result;
			int typeCode = dataType;
			switch (typeCode)
			{
				case 2:
					result = 1;
					break;
				case 10:
					result = 2;
					break;
				case 11:
					result = 4;
					break;
				case 12:
					result = 8;
					break;
				case 15:
					result = 4;
					break;
				case 8:
					result = 8;
					break;
				case 7:
				case 21:
					result = 17;
					break;
				case 3:
					result = 1;
					break;
				case 5:
					result = 3;
					break;
				case 17:
					result = 5;
					break;
				case 6:
					result = 8;
					break;
				case 16:
					result = 2000;
					break;
				default:
					result = 2000;
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Maps a loosely typed attribute to int, with -1 meaning "not given". Null gives -1, and
		/// int, short and byte are widened. Strings are parsed with -1 as the fallback, and any
		/// other boxed type throws.
		/// </summary>
		private static int ConvertToInt(object value)
		{
			int parsed, result;
			bool flag = !(value == null);
			if (!flag)
			{
				result = -1;
			}
			else
			{
				flag = !(value is int);
				if (!flag)
				{
					result = (int)value;
				}
				else
				{
					flag = !(value is string);
					if (!flag)
					{
						parsed = -1;
						try
						{
							// -1 is the fallback handed to the parser, so whatever it yields for
							// text it cannot read is treated as "not given".
							parsed = StringUtil.ToInt((string)value, -1);
						}
						catch (System.Exception ex)
						{
							// A parse exception is rethrown wrapped, with the caught exception
							// passed along.
							throw ProcedureException.f("DataTypeDescriptor", "The input columnSize, precison or scale can't be convert to Integer value.", ex, new object[0]);
						}
						result = parsed;
					}
					else
					{
						flag = !(value is short);
						if (!flag)
						{
							result = (short)value;
						}
						else
						{
							flag = !(value is byte);
							if (!flag)
							{
								result = (byte)value;
							}
							else
							{
								// Other boxed numeric types end here even when the value would
								// fit, for example a boxed long 10.
								throw ProcedureException.c("DataTypeDescriptor", "The input columnSize, precison or scale can't be convert to Integer value.", new object[0]);
							}
						}
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Throws when a required column size is -1. The placeholder in the message is filled from
		/// the type code through SqlTypeMapper.
		/// </summary>
		private static void EnsureColumnSize(int columnSize, int dataType)
		{
			bool flag = !(columnSize == -1);
			if (!flag)
			{
				string source = "";
				string message = "The provider doesn't specify the columnsize value for type '{0}'";
				object[] args = new object[1];
				args[0] = SqlTypeMapper.D(dataType);
				throw ProcedureException.c(source, message, args);
			}
		}
		
		/// <summary>
		/// Throws when a required precision is -1. It is used by the integer, float and double
		/// branches of ResolveDataType.
		/// </summary>
		private static void EnsurePrecision(int precision, int dataType)
		{
			bool flag = !(precision == -1);
			if (!flag)
			{
				string source = "";
				string message = "The provider doesn't specify the precision value for type '{0}'";
				object[] args = new object[1];
				args[0] = SqlTypeMapper.D(dataType);
				throw ProcedureException.c(source, message, args);
			}
		}
		
		/// <summary>
		/// Throws when a required scale is -1. It is used by the time and timestamp branches of
		/// ResolveDataType.
		/// </summary>
		private static void EnsureScale(int scale, int dataType)
		{
			bool flag = !(scale == -1);
			if (!flag)
			{
				string source = "";
				string message = "The provider doesn't specify the scale value for type '{0}'";
				object[] args = new object[1];
				args[0] = SqlTypeMapper.D(dataType);
				throw ProcedureException.c(source, message, args);
			}
		}
		
		/// <summary>
		/// Precision is checked before scale, so when both are missing the precision error is the
		/// one raised.
		/// </summary>
		private static void EnsurePrecisionAndScale(int precision, int scale, int dataType)
		{
			bool flag = !(precision == -1);
			object[] args;
			if (!flag)
			{
				string precisionSource = "";
				string precisionMessage = "The provider doesn't specify the precision value for type '{0}'";
				args = new object[1];
				args[0] = SqlTypeMapper.D(dataType);
				throw ProcedureException.c(precisionSource, precisionMessage, args);
			}
			flag = !(scale == -1);
			if (!flag)
			{
				string scaleSource = "";
				string scaleMessage = "The provider doesn't specify the scale value for type '{0}'";
				args = new object[1];
				args[0] = SqlTypeMapper.D(dataType);
				throw ProcedureException.c(scaleSource, scaleMessage, args);
			}
		}
		
		/// <summary>
		/// Returns -1 when the property text yields no integer. -1 is passed as the parser's
		/// fallback, and any exception it throws is swallowed and also ends in -1.
		/// </summary>
		private int GetIntProperty(ExtendedConnection connection, string name)
		{
			string value = connection.GetConnectionProperty(name);
			try
			{
				return StringUtil.ToInt(value, -1);
			}
			catch (System.Exception)
			{
			}
			return -1;
		}
		
		/// <summary>
		/// The fallback differs by path: defaultValue goes to the parser, but an exception still
		/// yields -1, not defaultValue.
		/// </summary>
		private int GetIntPropertyOrDefault(ExtendedConnection connection, string name, int defaultValue)
		{
			string value = connection.GetConnectionProperty(name);
			try
			{
				return StringUtil.ToInt(value, defaultValue);
			}
			catch (System.Exception)
			{
			}
			return -1;
		}
	}
}

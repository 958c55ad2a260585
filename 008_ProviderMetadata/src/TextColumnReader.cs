/*
 * Reader classes decode one field of a result row from a byte range and return it as the type code
 * a caller asks for, and a set of handler classes fill connection settings for Azure and generic
 * OAuth sign-in. Each reader follows one cycle per field: Reset clears the last row, SetBytes
 * takes the field bytes (a negative length marks null), and GetValue either returns the native
 * value for a few type codes or builds a string and passes it, with the requested type and the
 * column scale, to the shared converter's V. The integer readers take either text, through a
 * ChunkDecoder that holds the reader as its IParseSink, or fixed-width binary when streaming is
 * on. The date and time readers keep the buffer and decode it only in GetValue. The auth handlers
 * read connection properties, check the required ones, set request fields and hand everything to
 * an AzureRequest.
 */
namespace ProviderMetadata
{
	/// <summary>
	/// Keeps the field as a decoded string. Type codes 13 and -99 get that string unchanged, and
	/// every other code gets the converter's result for it.
	/// </summary>
	internal sealed class TextColumnReader : ColumnReaderBase
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly System.Text.Encoding encoding;

		private string value;

		/// <summary>
		/// GetValue checks this flag and not value, so a null field and an empty string stay
		/// distinct.
		/// </summary>
		private bool isNull;

		public TextColumnReader(System.Text.Encoding encoding, EvdeFen.Sql.ColumnInfo column, ProxyClient converter)
		{
			this.encoding = encoding;
			this.column = column;
			this.converter = converter;
		}

		public object GetValue(int type)
		{
			object obj;
			if (!isNull)
			{
				if (type != 13 && !(type == -99))
				{
					return converter.V(value, type, column.GetScale());
				}
				return value;
			}
			obj = null;
			return obj;
		}

		public void Reset()
		{
			value = null;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			// A negative length is the null marker. A length of 0 is a real field and decodes to
			// an empty string.
			if (length < 0)
			{
				isNull = true;
			}
			else
			{
				value = encoding.GetString(buffer, offset, length);
			}
		}

		/// <summary>
		/// Returns true when value is null, or when the type code has a zero pattern and value
		/// matches it without regard to case. For example, code 10 with "0000-00-00" gives true. A
		/// code not listed leaves text null, so any non-null value gives false. Codes 11 and 19, 12
		/// and 18, and 7 and 17 share patterns. DateTimeColumnReader.ParseDateTime relies on this
		/// check.
		/// </summary>
		public static bool IsZeroDate(string value, int type)
		{
			string text = null;
			switch (type)
			{
				case 13:
					text = "0000";
					break;
				case 10:
					text = "0000-00-00";
					break;
				case 11:
				case 19:
					text = "00:00:00";
					break;
				case 12:
				case 18:
					text = "0000-00-00 00:00:00";
					break;
				case 7:
				case 17:
					text = "0000-00-00 00:00:00.0000";
					break;
			}
			if (value != null && (text == null || !StringCutter.EqualsIgnoreCase(value, text)))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Reads a signed 8-bit column either from text digits or, while streaming is set, from a
	/// binary field whose length picks the read.
	/// </summary>
	internal sealed class TinyIntColumnReader : ColumnReaderBase, IParseSink
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly ChunkDecoder decoder;

		private sbyte value;

		private bool isNull;

		/// <summary>
		/// Set through SetStreaming. It must match the format of the bytes that the next SetBytes
		/// call receives, because it decides whether those bytes are parsed as text or read as
		/// binary.
		/// </summary>
		private bool streaming;

		public TinyIntColumnReader(string encodingName, EvdeFen.Sql.ColumnInfo column, ProxyClient converter)
		{
			// The reader passes itself to the decoder as the IParseSink, and ParseChars is that
			// sink's method for building value from characters.
			decoder = new ChunkDecoder(encodingName, this);
			this.column = column;
			this.converter = converter;
		}

		public object GetValue(int type)
		{
			if (isNull)
			{
				return null;
			}
			// Type codes 2, 13 and -99 get the sbyte itself. Any other code gets the number as
			// text from BF, passed through the converter.
			switch (type)
			{
				case 2:
				case 13:
				case -99:
					return value;
			}
			string s = StringUtil.BF(value);
			return converter.V(s, type, column.GetScale());
		}

		public void Reset()
		{
			value = 0;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
			}
			else if (!streaming)
			{
				decoder.k(buffer, offset, length);
			}
			else
			{
				// In binary mode a length of 0 also means null, and a length of 1 reads one value
				// at offset. Any other length leaves value as it was.
				switch (length)
				{
					case 0:
						isNull = true;
						break;
					case 1:
						value = (sbyte)Asn1Reader.E(buffer, offset);
						break;
				}
			}
		}

		public void SetStreaming(bool enabled)
		{
			streaming = enabled;
		}

		/// <summary>
		/// Adds decimal digits onto value without clearing it first. Reset must therefore run
		/// before each field, or the previous number is extended. A sign is honoured only at index
		/// 0, and each digit counts as ch - 48. For "-42", '-' sets sign to -1, value then goes 4,
		/// then 42, and the final multiply gives -42.
		/// </summary>
		public void ParseChars(char[] chars, int offset, int length)
		{
			int sign = 1;
			int i = 0;
			while (i < length)
			{
				char ch = chars[offset + i];
				if (i == 0 && (ch == '-' || ch == '+'))
				{
					if (ch == '-')
					{
						sign = -1;
					}
				}
				else
				{
					value = (sbyte)(value * 10 + (ch - 48));
				}
				i++;
			}
			value = (sbyte)(value * sign);
		}
	}
	internal sealed class IntColumnReader : ColumnReaderBase, IParseSink
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly ChunkDecoder decoder;

		private int value;

		private bool isNull;

		private bool streaming;

		private bool isUnsigned;

		public IntColumnReader(string encodingName, EvdeFen.Sql.ColumnInfo column, ProxyClient converter, bool isUnsigned)
		{
			decoder = new ChunkDecoder(encodingName, this);
			this.column = column;
			this.converter = converter;
			this.isUnsigned = isUnsigned;
		}

		public object GetValue(int type)
		{
			if (isNull)
			{
				return null;
			}
			// Type codes 11, 13 and -99 get the int directly unless the column's data type is 19.
			// In that case the code falls through so the value goes out as text.
			switch (type)
			{
				case 11:
				case 13:
				case -99:
					if (column.GetDataType() != 19)
						return value;
					break;
			}
			// For data type 19 the bits are read again as uint and widened to long, so a stored -1
			// reaches BF as 4294967295 rather than -1.
			string s = StringUtil.BF(column.GetDataType() == 19 ? (long)(uint)value : value);
			return converter.V(s, type, column.GetScale());
		}

		public void Reset()
		{
			value = 0;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
			}
			else if (!streaming)
			{
				decoder.k(buffer, offset, length);
			}
			else
			{
				// The binary field length picks the read: 1, 2 or 4 through E, O or a at offset,
				// and 0 means null. Other lengths leave value unchanged.
				switch (length)
				{
					case 0:
						isNull = true;
						break;
					case 1:
						value = Asn1Reader.E(buffer, offset);
						break;
					case 2:
						value = Asn1Reader.O(buffer, offset);
						break;
					case 4:
						value = Asn1Reader.a(buffer, offset);
						break;
				}
			}
		}

		public void SetStreaming(bool enabled)
		{
			streaming = enabled;
		}

		/// <summary>
		/// Uses the same digit accumulation as the tiny-int reader and also depends on Reset having
		/// zeroed value. For "+7", the plus sign is skipped at index 0 and sign stays 1, giving 7.
		/// </summary>
		public void ParseChars(char[] chars, int offset, int length)
		{
			int sign = 1;
			int i = 0;
			while (i < length)
			{
				char ch = chars[offset + i];
				if (i == 0 && (ch == '-' || ch == '+'))
				{
					if (ch == '-')
					{
						sign = -1;
					}
				}
				else
				{
					value = value * 10 + (ch - 48);
				}
				i++;
			}
			value *= sign;
		}
	}
	internal sealed class SmallIntColumnReader : ColumnReaderBase, IParseSink
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly ChunkDecoder decoder;

		private short value;

		private bool isNull;

		private bool streaming;

		public SmallIntColumnReader(string encodingName, EvdeFen.Sql.ColumnInfo column, ProxyClient converter)
		{
			decoder = new ChunkDecoder(encodingName, this);
			this.column = column;
			this.converter = converter;
		}

		public object GetValue(int type)
		{
			if (isNull)
			{
				return null;
			}
			// Type codes 10, 13 and -99 return the short unless the column's data type is 18.
			switch (type)
			{
				case 10:
				case 13:
				case -99:
					if (column.GetDataType() != 18)
						return value;
					break;
			}
			// For data type 18 the short is read again as ushort, so a stored -1 goes to BF as
			// 65535.
			string s = StringUtil.BF(column.GetDataType() == 18 ? (int)(ushort)value : value);
			return converter.V(s, type, column.GetScale());
		}

		public void Reset()
		{
			value = 0;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
			}
			else if (!streaming)
			{
				decoder.k(buffer, offset, length);
			}
			else
			{
				// Binary lengths 1 and 2 are read, 0 means null, and any other length leaves value
				// untouched.
				switch (length)
				{
					case 0:
						isNull = true;
						break;
					case 1:
						value = (short)Asn1Reader.E(buffer, offset);
						break;
					case 2:
						value = (short)Asn1Reader.O(buffer, offset);
						break;
				}
			}
		}

		public void SetStreaming(bool enabled)
		{
			streaming = enabled;
		}

		/// <summary>
		/// Each step is cast back to short, so digits are added in 16-bit width throughout.
		/// </summary>
		public void ParseChars(char[] chars, int offset, int length)
		{
			short sign = 1;
			int i = 0;
			while (i < length)
			{
				char ch = chars[offset + i];
				if (i == 0 && (ch == '-' || ch == '+'))
				{
					if (ch == '-')
					{
						sign = -1;
					}
				}
				else
				{
					value = (short)(value * 10 + (ch - 48));
				}
				i++;
			}
			value *= sign;
		}
	}
	internal sealed class BigIntColumnReader : ColumnReaderBase, IParseSink
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly ChunkDecoder decoder;

		private long value;

		private bool isNull;

		private bool streaming;

		private bool isUnsigned;

		public BigIntColumnReader(string encodingName, EvdeFen.Sql.ColumnInfo column, ProxyClient converter, bool isUnsigned)
		{
			decoder = new ChunkDecoder(encodingName, this);
			this.column = column;
			this.converter = converter;
			this.isUnsigned = isUnsigned;
		}

		public object GetValue(int type)
		{
			if (isNull)
			{
				return null;
			}
			// Type codes 12, 13 and -99 return the long unless the column's data type is 20.
			switch (type)
			{
				case 12:
				case 13:
				case -99:
					if (column.GetDataType() != 20)
						return value;
					break;
			}
			// The object cast gives both branches of the conditional one type, so BR gets a boxed
			// ulong for data type 20 and a boxed long otherwise. For example, -1 becomes
			// 18446744073709551615 in the ulong case.
			string s = StringUtil.BR(column.GetDataType() == 20 ? (object)(ulong)value : value);
			return converter.V(s, type, column.GetScale());
		}

		public void Reset()
		{
			value = 0L;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
			}
			else if (!streaming)
			{
				decoder.k(buffer, offset, length);
			}
			else
			{
				// Accepts lengths 1, 2, 4 and 8. The 4-byte case goes through ReadUInt32, so that
				// value is not sign-extended.
				switch (length)
				{
					case 0:
						isNull = true;
						break;
					case 1:
						value = Asn1Reader.E(buffer, offset);
						break;
					case 2:
						value = Asn1Reader.O(buffer, offset);
						break;
					case 4:
						value = ReadUInt32(buffer, offset);
						break;
					case 8:
						value = Asn1Reader.h(buffer, offset);
						break;
				}
			}
		}

		public void SetStreaming(bool enabled)
		{
			streaming = enabled;
		}

		public void ParseChars(char[] chars, int offset, int length)
		{
			int sign = 1;
			int i = 0;
			while (i < length)
			{
				char ch = chars[offset + i];
				if (i == 0 && (ch == '-' || ch == '+'))
				{
					if (ch == '-')
					{
						sign = -1;
					}
				}
				else
				{
					value = value * 10 + (ch - 48);
				}
				i++;
			}
			value *= sign;
		}

		/// <summary>
		/// Combines four bytes with the lowest at offset into a non-negative long, so offset+3 must
		/// lie inside buffer. Bytes 01 00 00 80 give 0x80000001, which is 2147483649. Casting the
		/// top byte to long before shifting keeps it out of the int sign bit.
		/// </summary>
		private long ReadUInt32(byte[] buffer, int offset)
		{
			long num = (long)(buffer[3 + offset] & 0xFF) << 24;

			num |= (uint)((buffer[2 + offset] & 0xFF) << 16);
			num |= (uint)((buffer[1 + offset] & 0xFF) << 8);
			return (long)(num | (uint)(buffer[offset] & 0xFF));
		}
	}
	/// <summary>
	/// Holds the field as a string. In binary mode that is the result of J at offset turned into
	/// text, which does not use length. Otherwise it is the decoded text.
	/// </summary>
	internal sealed class BitColumnReader : ColumnReaderBase
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly System.Text.Encoding encoding;

		private string value;

		private bool isNull;

		private bool binary;

		public BitColumnReader(System.Text.Encoding encoding, EvdeFen.Sql.ColumnInfo column, ProxyClient converter)
		{
			this.encoding = encoding;
			this.column = column;
			this.converter = converter;
		}

		public object GetValue(int type)
		{
			object obj;
			if (!isNull)
			{
				if (type != 13 && !(type == -99))
				{
					return converter.V(value, type, column.GetScale());
				}
				// Type codes 13 and -99 are swapped for type 8, so those callers get the
				// converter's result and not the raw string.
				type = 8;
				return converter.V(value, type, column.GetScale());
			}
			obj = null;
			return obj;
		}

		public void Reset()
		{
			value = null;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
			}
			else if (binary)
			{
				value = Asn1Reader.J(buffer, offset) + "";
			}
			else
			{
				value = encoding.GetString(buffer, offset, length);
			}
		}

		/// <summary>
		/// Changes only how later SetBytes calls decode, so it has to be set before the field
		/// arrives.
		/// </summary>
		public void SetBinary(bool enabled)
		{
			binary = enabled;
		}
	}
	internal sealed class BinaryTextColumnReader : ColumnReaderBase
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly System.Text.Encoding encoding;

		private string value;

		private bool isNull;

		private bool binary;

		public BinaryTextColumnReader(System.Text.Encoding encoding, EvdeFen.Sql.ColumnInfo column, ProxyClient converter)
		{
			this.encoding = encoding;
			this.column = column;
			this.converter = converter;
		}

		public object GetValue(int type)
		{
			object obj;
			if (!isNull)
			{
				if (type != 13 && !(type == -99))
				{
					return converter.V(value, type, column.GetScale());
				}
				// Type codes 13 and -99 are swapped for type 15 before conversion.
				type = 15;
				return converter.V(value, type, column.GetScale());
			}
			obj = null;
			return obj;
		}

		public void Reset()
		{
			value = null;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
			}
			else if (binary)
			{
				// In binary mode the string is the result of g at offset turned into text, and
				// length is not used.
				value = Asn1Reader.g(buffer, offset) + "";
			}
			else
			{
				value = encoding.GetString(buffer, offset, length);
			}
		}

		public void SetBinary(bool enabled)
		{
			binary = enabled;
		}
	}
	internal sealed class LongTextColumnReader : ColumnReaderBase
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly System.Text.Encoding encoding;

		private string value;

		private bool isNull;

		public LongTextColumnReader(System.Text.Encoding encoding, EvdeFen.Sql.ColumnInfo column, ProxyClient converter)
		{
			this.encoding = encoding;
			this.column = column;
			this.converter = converter;
		}

		public object GetValue(int type)
		{
			object obj;
			if (!isNull)
			{
				if (type != 13 && !(type == -99))
				{
					return converter.V(value, type, column.GetScale());
				}
				// Type codes 13 and -99 are swapped for type 7 before conversion.
				type = 7;
				return converter.V(value, type, column.GetScale());
			}
			obj = null;
			return obj;
		}

		public void Reset()
		{
			value = null;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
			}
			else
			{
				value = encoding.GetString(buffer, offset, length);
			}
		}
	}
	/// <summary>
	/// Stores where the field lies and parses it only in GetValue. The text is read in the server
	/// or local time zone and converted to UTC or to local time.
	/// </summary>
	internal sealed class DateTimeColumnReader : ColumnReaderBase
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly bool zeroDateAsNull;

		private readonly System.TimeZoneInfo serverTimeZone;

		private readonly System.Text.Encoding encoding;

		private readonly bool toUtc;

		private readonly System.TimeZoneInfo localTimeZone = System.TimeZoneInfo.Local;

		/// <summary>
		/// This is the caller's array itself, not a copy, so its bytes must stay unchanged until
		/// GetValue has run.
		/// </summary>
		private byte[] buffer;

		private int offset;

		private int length;

		private bool isNull;

		/// <summary>
		/// When set, even the type codes that normally get a DateTime receive the text from fp,
		/// passed through the converter.
		/// </summary>
		private bool rawMode;

		public DateTimeColumnReader(System.Text.Encoding encoding, EvdeFen.Sql.ColumnInfo column, ProxyClient converter, bool toUtc, bool zeroDateAsNull, System.TimeZoneInfo serverTimeZone)
		{
			this.column = column;
			this.converter = converter;
			this.toUtc = toUtc;
			this.zeroDateAsNull = zeroDateAsNull;
			this.serverTimeZone = serverTimeZone;
			this.encoding = encoding;
		}

		public object GetValue(int type)
		{
			string s = null;
			object obj = null;
			object result;
			if (!isNull)
			{
				// Type 17 yields null even for a non-null field.
				if (type == 17)
				{
					result = null;
				}
				else
				{
					// Type 16 reads the stored text as local time, and every other type reads it
					// as server time.
					if (type == 16)
					{
						obj = ParseDateTime(localTimeZone, buffer, offset, length, encoding, toUtc);
					}
					else
					{
						obj = ParseDateTime(serverTimeZone, buffer, offset, length, encoding, toUtc);
					}
					// Types 5, 6, 13 and -99 get the parsed DateTime directly, or null for a zero
					// date, unless rawMode is on. Every other type is formatted by fp and
					// converted.
					if (type == 5 || type == 6 || type == 13 || type == -99)
					{
						if (rawMode)
						{
							s = converter.fp(obj);
						}
						else
						{
							result = obj;
							return result;
						}
					}
					else
					{
						s = converter.fp(obj);
					}
					result = converter.V(s, type, column.GetScale());
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		public void Reset()
		{
			buffer = null;
			offset = 0;
			length = 0;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
				return;
			}
			this.buffer = buffer;
			this.offset = offset;
			this.length = length;
		}

		/// <summary>
		/// The first 19 characters must follow the 'yyyy-MM-dd HH:mm:ss' layout, or Substring or
		/// ParseExact throws. After that there is one separator character and up to seven fraction
		/// digits. The fraction is scaled to ticks, so "123" gives 123 × 10^(7-3) = 1,230,000
		/// ticks, which is 0.123 s.
		/// </summary>
		private object ParseDateTime(System.TimeZoneInfo sourceZone, byte[] buffer, int offset, int length, System.Text.Encoding encoding, bool toUtc)
		{
			string text = encoding.GetString(buffer, offset, length);
			// The column's provider-type extra info serves as the IsZeroDate type code, with -1 as
			// the fallback. With -1 a non-null text never matches, so with zeroDateAsNull off a
			// zero date reaches ParseExact and throws, since year 0 is outside DateTime's range.
			if (zeroDateAsNull && TextColumnReader.IsZeroDate(text, StringUtil.ToInt(column.GetExtraInfo("MySQLProviderType"), -1)))
			{
				return null;
			}
			System.DateTime dateTime = System.DateTime.ParseExact(text.Substring(0, 19), "yyyy-MM-dd HH:mm:ss", null);
			if (text.Length > 19)
			{
				string text2 = text.Substring(20);
				dateTime = dateTime.AddTicks((long)(int.Parse(text2) * (int)System.Math.Pow(10.0, (double)(7 - text2.Length))));
			}
			System.TimeZoneInfo timeZoneInfo = sourceZone;
			// toUtc picks the target zone. The source zone is the one GetValue chose.
			if (toUtc)
			{
				return System.TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo, System.TimeZoneInfo.Utc);
			}
			return System.TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo, System.TimeZoneInfo.Local);
		}

		public void SetRawMode(bool enabled)
		{
			rawMode = enabled;
		}
	}
	internal sealed class DateColumnReader : ColumnReaderBase
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly System.Text.Encoding encoding;

		private readonly bool zeroDateAsNull;

		private byte[] buffer;

		private int offset;

		private int length;

		private bool isNull;

		private bool binaryFormat;

		public DateColumnReader(System.Text.Encoding encoding, EvdeFen.Sql.ColumnInfo column, ProxyClient converter, bool zeroDateAsNull)
		{
			this.encoding = encoding;
			this.column = column;
			this.converter = converter;
			this.zeroDateAsNull = zeroDateAsNull;
		}

		public object GetValue(int type)
		{
			// flag holds EX for "13" against the column's provider-type extra info. It switches
			// both branches below to a year-only result.
			bool flag = StringUtil.EX(13 + "", this.column.GetExtraInfo("MySQLProviderType"));
			string str;
			if (isNull)
			{
				return null;
			}
			// Types 5, 6, 17, 13 and -99 get a DataValueWrapper. It comes from c with the year
			// string and "yyyy" when flag is set, and from ParseDate otherwise.
			if ((type == 5 || type == 6 || type == 17 || type == 13) || type == -99)
			{
				if (flag)
				{
					str = FormatDate(buffer, offset, this.length, encoding, true);
					return DataValueWrapper.c(str, "yyyy");
				}
				return ParseDate(buffer, offset, encoding);
			}
			else
			{
				str = FormatDate(buffer, offset, this.length, encoding, flag);
				return converter.V(str, type, this.column.GetScale());
			}
		}

		public void Reset()
		{
			// Only buffer and isNull are cleared, because the next SetBytes overwrites offset and
			// length.
			buffer = null;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
			}
			else
			{
				this.buffer = buffer;
				this.offset = offset;
				this.length = length;
			}
		}

		/// <summary>
		/// Text form reads the year at characters 0-3, the month at 5-6 and the day at 8-9. Binary
		/// form reads them at offset, offset+2 and offset+3. An all-zero date returns null only
		/// when zeroDateAsNull is set; otherwise it throws, as do a month outside 1-12 and a day
		/// outside 1-31. Days are not checked against the month, so day 31 of month 2 gets through
		/// here.
		/// </summary>
		private DataValueWrapper ParseDate(byte[] buffer, int offset, System.Text.Encoding encoding)
		{
			int year = (binaryFormat) ? (Asn1Reader.O(buffer, offset)) : (int.Parse(encoding.GetString(buffer, offset, 4)));
			int month = (binaryFormat) ? (Asn1Reader.E(buffer, offset + 2)) : (int.Parse(encoding.GetString(buffer, offset + 5, 2)));
			int day = (binaryFormat) ? (Asn1Reader.E(buffer, offset + 3)) : (int.Parse(encoding.GetString(buffer, offset + 8, 2)));
			if (zeroDateAsNull && (year == 0 && month == 0) && day == 0)
			{
				return null;
			}
			if (year == 0 || month == 0 || month > 12 || day == 0 || day > 31)
			{
				throw new System.Exception("Date value is invalid.");
			}
			return new DataValueWrapper(year, month, day);
		}

		/// <summary>
		/// Binary form with length 0 gives the zero date. With yearOnly it gives the unpadded year,
		/// and otherwise each part is zero-padded, so year 987, month 3, day 7 becomes
		/// "0987-03-07". Text form returns the stored text as it is, so yearOnly has no effect
		/// there.
		/// </summary>
		private string FormatDate(byte[] buffer, int offset, int length, System.Text.Encoding encoding, bool yearOnly)
		{
			SqlTextBuilder builder = new SqlTextBuilder();
			if (binaryFormat)
			{
				if (length == 0)
				{
					return "0000-00-00";
				}
				if (yearOnly)
				{
					builder.sK((object)Asn1Reader.O(buffer, offset));
				}
				else
				{
					builder.sK(Pad(Asn1Reader.O(buffer, offset), 4)).sK("-");
					builder.sK(Pad(Asn1Reader.E(buffer, offset + 2), 2)).sK("-");
					builder.sK(Pad(Asn1Reader.E(buffer, offset + 3), 2));
				}
			}
			else
			{
				builder.sK(this.encoding.GetString(buffer, offset, length));
			}
			return builder.ToString();
		}

		public void SetBinaryFormat(bool enabled)
		{
			binaryFormat = enabled;
		}

		/// <summary>
		/// Left-pads with zeros but never shortens: Pad(7, 2) is "07" and Pad(12345, 4) stays
		/// "12345".
		/// </summary>
		private string Pad(int value, int width)
		{
			return value.ToString().PadLeft(width, '0');
		}
	}
	internal sealed class TimeColumnReader : ColumnReaderBase
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly System.Text.Encoding encoding;

		private byte[] buffer;

		private int offset;

		private int length;

		private bool isNull;

		private bool binaryFormat;

		public TimeColumnReader(System.Text.Encoding encoding, EvdeFen.Sql.ColumnInfo column, ProxyClient converter)
		{
			this.encoding = encoding;
			this.column = column;
			this.converter = converter;
		}

		public object GetValue(int type)
		{
			object result;
			if (isNull)
			{
				result = null;
			}
			else
			{
				string text = FormatTime(buffer, offset, length, encoding);
				// Types 5, 6, 17, 13 and -99 get a TimeSpan from ParseTime. Others get the
				// formatted text passed through the converter.
				if ((type != 5 && type != 6 && type != 17 && type != 13) && !(type == -99))
				{
					result = converter.V(text, type, column.GetScale());
				}
				else
				{
					result = this.ParseTime(text);
				}
			}
			return result;
		}

		public void Reset()
		{
			buffer = null;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
				return;
			}
			this.buffer = buffer;
			this.offset = offset;
			this.length = length;
		}

		/// <summary>
		/// Works backwards from the end of the text, so hours may have any number of digits and a
		/// sign. For "-12:34:56.5", dotIndex is 9 and fraction "5" scales to 5 × 10^2 = 500 ms.
		/// Seconds come from indexes 7-9, minutes from 4-6 and hours from 0 to 3, giving -12.
		/// Without a fraction the same offsets count from the end of the text.
		/// </summary>
		private object ParseTime(string text)
		{
			int hours = 0;
			int minutes = 0;
			int seconds = 0;
			int milliseconds = 0;
			int dotIndex = -1;
			object result;
			if (text == null)
			{
				result = null;
			}
			else
			{
				try
				{
					int length = text.Length;
					dotIndex = text.LastIndexOf('.');
					if (dotIndex > 0 && dotIndex < length - 1)
					{
						string fraction = StringCutter.SubstringFrom(text, dotIndex + 1);
						milliseconds = (int)(int.Parse(fraction) * System.Math.Pow(10.0, (double)(3 - fraction.Length)));
						seconds = int.Parse(StringCutter.SubstringBetween(text, dotIndex - 2, dotIndex));
						minutes = int.Parse(StringCutter.SubstringBetween(text, dotIndex - 5, dotIndex - 3));
						hours = int.Parse(StringCutter.SubstringBetween(text, 0, dotIndex - 6));
					}
					else
					{
						seconds = int.Parse(StringCutter.SubstringFrom(text, length - 2));
						minutes = int.Parse(StringCutter.SubstringBetween(text, length - 5, length - 3));
						hours = int.Parse(StringCutter.SubstringBetween(text, 0, length - 6));
					}
					// Gives every part the sign of the whole value. "-00:30:00" parses hours as 0,
					// so only the leading-minus test catches it and turns 30 minutes into -30.
					if (hours < 0 || text.StartsWith("-"))
					{
						minutes = -minutes;
						seconds = -seconds;
						milliseconds = -milliseconds;
					}
					// Days are passed as 0 and the hours carry the full amount, so "838:00:00"
					// becomes 34 days and 22 hours.
					result = new System.TimeSpan(0, hours, minutes, seconds, milliseconds);
				}
				catch (System.Exception)
				{
					// Any parse or index failure is reported as a format error that names the
					// offending text and the type "Time".
					throw ExceptionFactory.k("Parse", "The data format of the value '{0}' is invalid for type '{1}'.", new object[]
					{
						text,
						"Time"
					});
				}
			}
			return result;
		}

		/// <summary>
		/// Binary form: length 0 gives "00:00:00", length 8 adds days and time, and length 12 adds
		/// the fraction too. A non-zero first byte writes a leading minus. Text form returns the
		/// stored text as it is.
		/// </summary>
		private string FormatTime(byte[] buffer, int offset, int length, System.Text.Encoding encoding)
		{
			SqlTextBuilder builder = new SqlTextBuilder();
			if (binaryFormat)
			{
				bool hasDays = false;
				bool hasTime = false;
				bool hasFraction = false;
				if (length == 0)
				{
					return "00:00:00";
				}
				if (length == 8)
				{
					hasDays = true;
					hasTime = true;
				}
				else if (length == 12)
				{
					hasDays = true;
					hasTime = true;
					hasFraction = true;
				}
				int negative = Asn1Reader.E(buffer, offset);
				if (negative > 0)
				{
					builder.sK("-");
				}
				int days = 0;
				if (hasDays)
				{
					days = Asn1Reader.a(buffer, offset + 1);
				}
				if (hasTime)
				{
					// Days are folded into the hour field, so a days value of 1 and an hour value
					// of 2 print as "26".
					builder.sK(Pad(days * 24 + Asn1Reader.E(buffer, offset + 5), 2)).sK(":");
					builder.sK(Pad(Asn1Reader.E(buffer, offset + 6), 2)).sK(":");
					builder.sK(Pad(Asn1Reader.E(buffer, offset + 7), 2));
				}
				if (hasFraction)
				{
					builder.sK(".");
					// The fraction is appended as read from offset+8, without zero padding.
					builder.sK((object)Asn1Reader.a(buffer, offset + 8));
				}
			}
			else
			{
				builder.sK(this.encoding.GetString(buffer, offset, length));
			}
			return builder.ToString();
		}

		public void SetBinaryFormat(bool enabled)
		{
			binaryFormat = enabled;
		}

		private string Pad(int value, int width)
		{
			return value.ToString().PadLeft(width, '0');
		}
	}
	internal sealed class BinaryColumnReader : ColumnReaderBase
	{
		private readonly ProxyClient converter;

		private readonly EvdeFen.Sql.ColumnInfo column;

		private readonly System.Text.Encoding encoding;

		private byte[] data;

		private bool isNull;

		public BinaryColumnReader(System.Text.Encoding encoding, EvdeFen.Sql.ColumnInfo column, ProxyClient converter)
		{
			this.column = column;
			this.converter = converter;
			this.encoding = encoding;
		}

		/// <summary>
		/// Type codes 1, 13 and -99 get the stored array itself, so changes made by the caller show
		/// in later reads of the same field.
		/// </summary>
		public object GetValue(int type)
		{
			if (isNull)
			{
				return null;
			}
			switch (type)
			{
				case 1:
				case 13:
				case -99:
					return data;
			}
			string text = "";
			// When EX does not hold for "16" against the provider-type extra info, the bytes are
			// decoded as text. Otherwise the result of t over the whole array is turned into text.
			if (!StringUtil.EX(16 + "", column.GetExtraInfo("MySQLProviderType")))
			{
				text = encoding.GetString(data, 0, data.Length);
			}
			else
			{
				text = Asn1Reader.t(data, 0, data.Length) + "";
			}
			return converter.V(text, type, column.GetScale());
		}

		public void Reset()
		{
			data = null;
			isNull = false;
		}

		public void SetBytes(byte[] buffer, int offset, int length)
		{
			if (length < 0)
			{
				isNull = true;
				return;
			}
			// Unlike the date and time readers, this one keeps its own array of exactly length
			// bytes rather than the caller's buffer. A length of 0 gives an empty, non-null array.
			data = new byte[length];
			ArrayCopier.P(buffer, offset, data, 0, length);
		}
	}
	/// <summary>
	/// Builds the sign-in settings for a connection from the handle, its connection properties and
	/// a settings source. It then either passes them to an AzureResourceHandler or finishes by
	/// calling L on an AzureRequest.
	/// </summary>
	internal class AzureAuthHandler : IAuthHandler
	{
		public void ConfigureAuth(ExecutionHandle handle, AuthSettingsSource source)
		{
			ConnectionSettings settings = source.sw(handle);
			// The handle must hold an IDataConnection under "connection", or this cast throws.
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)handle.BH("connection");
			string value = GetResourceUri(connection, source);
			string connectionProperty = connection.GetConnectionProperty("authscheme");
			// The AzureMSI scheme sets only the resource and returns early, so none of the grant,
			// prompt or JWT steps below apply to it.
			if (StringUtil.EX(connectionProperty, "AzureMSI"))
			{
				settings.Tr("Resource", value);
				handle.jN(new AzureResourceHandler(), settings);
				return;
			}
			// The AzureServicePrincipal scheme requires the connection property named by
			// AzureRequest.S, and the thrown message names it.
			if (StringUtil.EX("AzureServicePrincipal", connectionProperty) && StringUtil.BH(connection.GetConnectionProperty(AzureRequest.S)))
			{
				throw new DataAccessException("500", "When connecting with AzureServicePrincipal Authentication, the " + AzureRequest.S + " must be specified!");
			}
			// A GrantType in the settings wins, and OAuthGrantType on the connection is used only
			// when BH holds for it.
			string grantType = settings.BB("GrantType");
			string text = settings.BB("prompt");
			if (StringUtil.BH(text))
			{
				text = "select_account";
			}
			// The prompt defaults to "select_account" and is always stored lower-cased under
			// "param:prompt".
			settings.Tr("param:prompt", text.ToLower());
			if (StringUtil.BH(grantType))
			{
				grantType = connection.GetConnectionProperty("OAuthGrantType");
			}
			if (StringUtil.EX(grantType, "CLIENT") && StringUtil.BH(connection.GetConnectionProperty(AzureRequest.S)))
			{
				throw new DataAccessException("", "When using CLIENT OAuthGrantType, the " + AzureRequest.S + " must be specified!");
			}
			AzureRequest request = new AzureRequest(value, settings);
			// j and a are set from the source for an empty grant type and for any grant type other
			// than CLIENT, SAML_1 or password.
			if (StringUtil.BH(grantType) || !(StringUtil.EX(grantType, "CLIENT") || StringUtil.EX(grantType, "SAML_1") || StringUtil.EX(grantType, "password")))
			{
				((AuthRequestBase)request).j = source.sw();
				request.a = source.sN();
			}
			else if ((StringUtil.EX(grantType, "SAML_1") || StringUtil.EX(grantType, "password")) && StringUtil.BH(settings.BB("oauthclientid")) && StringUtil.BH(connection.GetConnectionProperty("oauthclientid")))
			{
				settings.Tr("oauthclientid", source.sA());
			}
			// iscdataapp decides Q. If it is absent, the other callback setting decides, and
			// failing both Q is false.
			request.Q = StringUtil.ParseBoolean(settings.BB("iscdataapp"), StringUtil.ParseBoolean(settings.BB("UseEvdeFenCallback"), false));
			if (StringUtil.EX(grantType, "SAML_1"))
			{
				if (StringUtil.BH(settings.BB("user")) && !StringUtil.BH(connection.GetConnectionProperty("user")))
				{
					settings.Tr("user", connection.GetConnectionProperty("user"));
				}
				if (StringUtil.BH(settings.BB("password")) && !StringUtil.BH(connection.GetConnectionProperty("password")))
				{
					settings.Tr("password", connection.GetConnectionProperty("password"));
				}
				string text2 = WsTrustClient.I(settings, settings, connection);
				// An empty ws-trust result stops the sign-in with an error, so "verifier" is set
				// only from a non-empty result.
				if (StringUtil.BH(text2))
				{
					throw new DataAccessException("WSTrustAuth", "Failed to get ws-trust assertion.");
				}
				settings.Tr("verifier", StringUtil.QM(text2));
			}
			string[] values2 = new string[]
			{
				"AzureServicePrincipal",
				"AzureAd",
				"oauth",
				"auto",
				"AzureADOpenID"
			};
			// JWT setup runs for the OAUTHJWT scheme, or for the listed schemes when an
			// oauthjwtcert property is present.
			if (StringUtil.EX(connectionProperty, "OAUTHJWT") || (StringUtil.EY(values2, connectionProperty) && !StringUtil.BH(connection.GetConnectionProperty("oauthjwtcert"))))
			{
				ConfigureJwt(connection, settings);
			}
			request.L(handle, settings);
		}

		/// <summary>
		/// Fills the JWT client-assertion settings. The issuer comes from Ef over OAuthJWTIssuer
		/// and oauthclientid and is reused as jwt_issuer, client_id and the sub claim.
		/// </summary>
		private static void ConfigureJwt(EvdeFen.Sql.IDataConnection connection, ConnectionSettings settings)
		{
			string text = StringUtil.Ef(connection.GetConnectionProperty("OAuthJWTIssuer"), connection.GetConnectionProperty("oauthclientid"));
			string text2 = connection.GetConnectionProperty("authscheme");
			settings.Tr("jwt_signature_algorithm", "RS256");
			settings.Tr("jwt_extraHeaderParams", "x5t");
			settings.Tr("jwt_extraHeaderParamsValue", AuthSettingsSource.S(connection));
			// The extra claims are kept as two parallel lists indexed 0 to 2, so each name and its
			// value must share an index: nbf, jti and sub.
			settings.CC("jwt_extraClaimParams", "nbf", 0);
			settings.CC("jwt_extraClaimParamsValue", DataValueWrapper.D().hl() + "", 0);
			settings.CC("jwt_extraClaimParams", "jti", 1);
			settings.CC("jwt_extraClaimParamsValue", StringUtil.S(), 1);
			settings.CC("jwt_extraClaimParams", "sub", 2);
			settings.CC("jwt_extraClaimParamsValue", text, 2);
			settings.Tr("jwt_assertion_name", "client_assertion");
			settings.Tr("jwt_cert_subject", StringUtil.Ef(connection.GetConnectionProperty("OAuthJWTSubject"), "*"));
			settings.Tr("jwt_issuer", text);
			settings.Tr("param:client_id", text);
			settings.Tr("param:client_assertion_type", "urn:ietf:params:oauth:client-assertion-type:jwt-bearer");
			string text3 = StringUtil.Ef(settings.BB("GrantType"), connection.GetConnectionProperty("oauthgranttype"));
			string[] values = new string[]
			{
				"AzureServicePrincipal",
				"OAuthJWT"
			};
			// CLIENT grant or the AzureServicePrincipal and OAuthJWT schemes use client
			// credentials. The code grant also needs a CallbackUrl and uses it as the
			// redirect_uri.
			if (StringUtil.EX(text3, "CLIENT") || StringUtil.EY(values, text2))
			{
				settings.Tr("param:grant_type", "client_credentials");
			}
			else if (StringUtil.EX(text3, "code"))
			{
				string text4 = connection.GetConnectionProperty("CallbackUrl");
				if (StringUtil.BH(text4))
				{
					throw new DataAccessException("300", "When connecting with Azure AD Certificate Authentication and CODE grant type, the Callback Url must be specified!");
				}
				settings.Tr("param:redirect_uri", connection.GetConnectionProperty("CallbackUrl"));
				settings.Tr("param:grant_type", "authorization_code");
			}
			// The tenant is checked last, so a missing tenant throws after the earlier JWT keys
			// have already been written into settings.
			string text5 = connection.GetConnectionProperty(AzureRequest.S);
			if (StringUtil.BH(text5))
			{
				throw new DataAccessException("300", "When connecting with Azure AD Certificate Authentication, the AzureTenant must be specified!");
			}
			settings.Tr("jwt_audience", "https://login.microsoftonline.com/" + text5 + "/oauth2/token");
		}

		/// <summary>
		/// Subclasses can override this to supply a different resource, and the default takes it
		/// from sv.
		/// </summary>
		public virtual string GetResourceUri(EvdeFen.Sql.IDataConnection connection, AuthSettingsSource source)
		{
			string text = source.sv();
			return text;
		}

		/// <summary>
		/// Does nothing here. Subclasses supply the actual preparation.
		/// </summary>
		public virtual void Prepare(ExecutionHandle handle)
		{
		}

		public string GetProviderName()
		{
			string result = "";
			return result;
		}

		public AzureAuthHandler()
		{
		}
	}
	/// <summary>
	/// Its Prepare hides rather than overrides the base one. Because the class lists IAuthHandler
	/// again, calls through the interface reach this Prepare, while calls through an
	/// AzureAuthHandler reference reach the empty base method.
	/// </summary>
	internal class DefaultAzureAuthHandler : AzureAuthHandler, IAuthHandler
	{
		public void Prepare(ExecutionHandle handle)
		{
			ConfigureAuth(handle, new DefaultAuthSettings());
		}

		public DefaultAzureAuthHandler()
		{
		}
	}
	/// <summary>
	/// A simpler OAuth setup than AzureAuthHandler. It sets j and a unless the connection's grant
	/// type is CLIENT, sets Q and prompt the same way, and finishes by calling E on the
	/// AzureRequest.
	/// </summary>
	internal class OAuthHandler : IAuthHandler
	{
		public void ConfigureOAuth(ExecutionHandle handle, AuthSettingsSource source)
		{
			ConnectionSettings settings = source.sw(handle);
			EvdeFen.Sql.IDataConnection connection = (EvdeFen.Sql.IDataConnection)handle.BH("connection");
			string value = GetOAuthResource(connection, source);
			AzureRequest request = new AzureRequest(value, settings);
			string connectionProperty;
			// Only OAuthGrantType on the connection is consulted here. A GrantType in the settings
			// plays no part in this handler.
			if (StringUtil.BH(connection.GetConnectionProperty("OAuthGrantType")) || !StringUtil.EX(connection.GetConnectionProperty("OAuthGrantType"), "CLIENT"))
			{
				((AuthRequestBase)request).j = source.sw();
				request.a = source.sN();
			}
			request.Q = StringUtil.ParseBoolean(settings.BB("iscdataapp"), StringUtil.ParseBoolean(settings.BB("UseEvdeFenCallback"), false));
			connectionProperty = settings.BB("prompt");
			if (StringUtil.BH(connectionProperty))
			{
				connectionProperty = "select_account";
			}
			settings.Tr("param:prompt", connectionProperty.ToLower());
			request.E(handle, settings);
		}

		public virtual string GetOAuthResource(EvdeFen.Sql.IDataConnection connection, AuthSettingsSource source)
		{
			string text = source.sv();
			return text;
		}

		public virtual void Prepare(ExecutionHandle handle)
		{
		}

		public string GetProviderName()
		{
			string result = "";
			return result;
		}

		public OAuthHandler()
		{
		}
	}
	/// <summary>
	/// Like DefaultAzureAuthHandler, it hides Prepare and lists IAuthHandler again, so interface
	/// calls run ConfigureOAuth with a new DefaultAuthSettings.
	/// </summary>
	internal class DefaultOAuthHandler : OAuthHandler, IAuthHandler
	{
		public void Prepare(ExecutionHandle handle)
		{
			this.ConfigureOAuth(handle, new DefaultAuthSettings());
		}

		public DefaultOAuthHandler()
		{
		}
	}
}
